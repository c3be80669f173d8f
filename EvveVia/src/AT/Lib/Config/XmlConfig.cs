using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using System.Xml;

namespace AT.Lib.Config
{
	/// <summary>
	/// xml 설정 클래스
	/// </summary>
	public class XmlConfig
	{
		#region 열거형

		/// <summary>
		/// The value is always stored as text; the type only controls parsing and formatting.
		/// </summary>
		public enum Types
		{
			Int,
			String,
			Bool,
		}

		#endregion

		#region 전역변수

		//설정파일 Path
		private string filepath = string.Empty;

		//설정값 딕셔너리
		private Dictionary<string, Dictionary<string, string>> list = new Dictionary<string, Dictionary<string, string>>();

		#endregion

		#region 생성자

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="filename">설정파일 Path</param>
		/// <param name="crypt">파일저장시 암호화 여부(사용안함)</param>
		public XmlConfig(string filename, bool crypt = false)
		{
			// The file is read at construction, and the crypt argument is ignored. If no file
			// exists yet, the instance starts empty.
			this.filepath = filename;
			this.Load();
		}

		#endregion

		#region 외부 사용 함수

		/// <summary>
		/// 값 가져오기(int, string, bool)
		/// </summary>
		/// <param name="valuetype">형식</param>
		/// <param name="section">섹션</param>
		/// <param name="key">키</param>
		/// <param name="def">기본값</param>
		/// <param name="value">리턴값</param>
		/// <returns>성공여부</returns>
		public bool GetValue(Types valuetype, string section, string key, object def, out object value)
		{
			// Sections and keys are matched case-insensitively by lowering them. A null section or
			// key throws here.
			string _section = section.ToLower();
			string _key = key.ToLower();

			//섹션검색
			if (!this.list.ContainsKey(_section))
			{
				value = def;
				return false;
			}

			//키검색
			if (!this.list[_section].ContainsKey(_key))
			{
				value = def;
				return false;
			}

			string strvalue = this.list[_section][_key];

			// An unparseable Int, or a Bool other than exactly "1" or "0", falls through to the
			// default and returns false. For example, "true" and "2" both give def.
			if(valuetype == Types.Int){
				int res;

				if (int.TryParse(strvalue, out res))
				{
					value = res;
					return true;
				}
			}else if(valuetype == Types.Bool){
					if (strvalue == "1")
					{
						value = true;
						return true;
					}else if(strvalue == "0"){
						value = false;
						return true;
					}
			}else if(valuetype == Types.String){
				// A stored empty string still returns true with "".
				value = strvalue;
				return true;
			}

			value = def;
			return false;
		}

		/// <summary>
		/// 값 설정(int, string, bool)
		/// </summary>
		/// <param name="valuetype">형식</param>
		/// <param name="section">섹션</param>
		/// <param name="key">키</param>
		/// <param name="value">값</param>
		/// <returns>성공여부</returns>
		public bool SetValue(Types valuetype, string section, string key, object value)
		{
			string _section=section.ToLower();
			string _key=key.ToLower();

			//형식확인
			string setvalue;

			// The runtime type must match exactly: a long or a boxed string passed as Int returns
			// false without writing.
			if (valuetype == Types.Int)
			{
				if (value is int)
				{
					setvalue = ((int)value).ToString();
				}else{
					return false;
				}
			}
			else if (valuetype == Types.Bool)
			{
				if (value is bool)
				{
					// Bools are stored as "1" or "0" so that GetValue can read them back.
					setvalue = ((bool)value) ? "1" : "0";
				}
				else
				{
					return false;
				}
			}
			else
			{
				if (value is string)
				{
					setvalue = (string)value;
				}
				else
				{
					return false;
				}
			}

			//섹션추가
			if (!this.list.ContainsKey(_section))
			{
				this.list.Add(_section, new Dictionary<string, string>());
			}

			if (this.list[_section].ContainsKey(_key))
			{
				this.list[_section][_key] = setvalue;
			}
			else
			{
				this.list[_section].Add(_key, setvalue);
			}
			
			// Every successful set rewrites the whole file and reloads it, so an I/O error here
			// throws after the in-memory change.
			this.Update();
			return true;
		}

		/// <summary>
		/// 섹션 목록 가져오기
		/// </summary>
		/// <returns>섹션 목록</returns>
		public string[] GetSections()
		{
			return this.list.Keys.ToArray();
		}

		/// <summary>
		/// 키 목록 가져오기
		/// </summary>
		/// <param name="section">섹션</param>
		/// <returns>키 목록</returns>
		public string[] GetKeys(string section)
		{
			// Like GetValue, the section name is lowered before the lookup. An unknown section gives
			// null, not an empty array.
			string _section = section.ToLower();
			if (this.list.ContainsKey(_section))
			{
				return this.list[_section].Keys.ToArray();
			}
			else
			{
				return null;
			}
		}

		#endregion

		#region 내부 사용 함수

		/// <summary>
		/// XML 설정값 갱신
		/// </summary>
		private void Update()
		{
			this.Write();
			// Reloading after writing keeps the dictionary exactly as the file now reads.
			this.Load();
		}

		/// <summary>
		/// XML 설정값 불러오기
		/// </summary>
		private void Load()
		{
			// The dictionary is cleared first, so a missing file leaves it empty instead of
			// keeping old values.
			this.list.Clear();

			//암호화안함

			if (File.Exists(this.filepath))
			{
				//XML읽기
				XmlDocument xmlFile = new XmlDocument();
				// With no resolver, external DTDs and entities are not fetched while loading.
				xmlFile.XmlResolver = null;

				//xml로드
				xmlFile.Load(this.filepath);

				//Root가져오기
				XmlNodeList config = xmlFile.DocumentElement.ChildNodes;

				if (config.Count > 0)
				{
					foreach (XmlNode section in config)
					{
						// Two sections whose names differ only by case throw an ArgumentException
						// from Add.
						this.list.Add(section.Name.ToLower(), new Dictionary<string, string>());

						foreach (XmlNode key in section)
						{
							try
							{
								// A duplicate key in one section lands here and is rethrown as
								// XmlException with only the message kept.
								this.list[section.Name.ToLower()].Add(key.Name.ToLower(), key.InnerText);
							}
							catch (Exception ex)
							{
								// The original stack and exception type are lost here; only the
								// message survives.
								throw new XmlException(ex.Message);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// XML 설정값 저장
		/// </summary>
		private void Write()
		{
			try
			{
				//암호화안함

				using (FileStream fs = new FileStream(this.filepath, FileMode.Create))
				{
					//설정
					XmlWriterSettings settings = new XmlWriterSettings();

					// UTF-8 is written without a byte order mark.
					settings.Encoding = new UTF8Encoding(false);
					settings.ConformanceLevel = ConformanceLevel.Document;		//document
					settings.Indent = true;

					//쓰기
					using (XmlWriter w = XmlWriter.Create(fs, settings))
					{
						//문서선언
						w.WriteStartDocument();
						//Root오브젝트
						w.WriteStartElement("Config");

						// Every value is wrapped in CDATA so that markup characters in values
						// survive without escaping.
						foreach (string section in this.list.Keys)
						{
							//섹션시작
							w.WriteStartElement(section.ToLower());

							foreach (string key in this.list[section].Keys)
							{
								//키시작
								w.WriteStartElement(key.ToLower());
								//값
								w.WriteCData(this.list[section][key]);
								//키종료
								w.WriteEndElement();
							}

							//섹션종료
							w.WriteEndElement();
						}

						//Root오브젝트
						w.WriteEndElement();
						//문서선언종료
						w.WriteEndDocument();

						w.Flush();
						w.Close();
					}

					fs.Flush();
				}
			}
			catch (Exception ex)
			{
				// FileMode.Create truncates the file first, so a failure while writing can leave
				// it partial.
				throw new XmlException(ex.Message);
			}
		}

		#endregion
	}
}
