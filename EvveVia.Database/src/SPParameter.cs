using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace EvveVia.Database
{
    /// <summary>
    /// 저장 프로시저 파라미터를 설정하는 함수 모임
    /// </summary>
    public class SPParameter
    {
        /// <summary>
        /// 생성자
        /// </summary>
        private SPParameter()
        { }

        private SPParameter(string name, SqlDbType type)
        {
            this.Name = name[0] == '@' ? name : "@" + name;
            this.Type = type;
        }

        /// <summary>
        /// 저장 프로시저 파라미터 생성자
        /// </summary>
        /// <param name="name">파라미터 명</param>
        /// <param name="value">변수 내용</param>
        /// <param name="type">변수 타입</param>
        /// <param name="direction">방향</param>
        public SPParameter(string name, object value, SqlDbType type, ParameterDirection direction = ParameterDirection.Input)
            : this(name, type)
        {
            this.Size = null;
            this.Direction = direction;
            SetParameter(value);
        }

        /// <summary>
        /// 저장 프로시저 파라미터 생성자
        /// </summary>
        /// <param name="name">파라미터 명</param>
        /// <param name="value">변수 내용</param>
        /// <param name="type">변수 타입</param>
        /// <param name="size">입력 범위</param>
        /// <param name="direction">방향</param>
        public SPParameter(string name, object value, SqlDbType type, int size, ParameterDirection direction = ParameterDirection.Input)
            : this(name, type)
        {
            this.Size = size;
            this.Direction = direction;
            SetParameter(value);
        }

        /// <summary>
        /// 저장 프로시저 파라미터 생성자
        /// </summary>
        /// <param name="name">파라미터 명</param>
        /// <param name="type">변수 타입</param>
        /// <param name="direction">방향</param>
        public SPParameter(string name, SqlDbType type, ParameterDirection direction = ParameterDirection.Output)
            : this(name, type)
        {
            this.Size = null;
            this.Direction = direction;
            SetParameter(null);
        }

        /// <summary>
        /// 저장 프로시저 파라미터 생성자
        /// </summary>
        /// <param name="name">파라미터 명</param>
        /// <param name="type">변수 타입</param>
        /// <param name="size">입력 범위</param>
        /// <param name="direction">방향</param>
        public SPParameter(string name, SqlDbType type, int size, ParameterDirection direction = ParameterDirection.Output)
            : this(name, type)
        {
            this.Size = size;
            this.Direction = direction;
            SetParameter(null);
        }

        /// <summary>
        /// 파라미터명
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 값
        /// </summary>
        public object Value
        {
            get
            {
                return Parameter.Value;
            }
            set
            {
                Parameter.Value = value ?? DBNull.Value;
            }
        }

        /// <summary>
        /// 타입
        /// </summary>
        public SqlDbType Type { get; private set; }

        /// <summary>
        /// 크기
        /// </summary>
        public int? Size { get; private set; }

        /// <summary>
        /// 프로시저 파라미터의 타입
        /// </summary>
        public ParameterDirection Direction { get; private set; }

        /// <summary>
        /// SP 변수 객체
        /// </summary>
        public SqlParameter Parameter { get; private set; }

        /// <summary>
        /// 객체 변수에 값을 입력
        /// </summary>
        /// <param name="value">변수 값</param>
        public void SetParameter(object value)
        {
            // Without an explicit size, VarChar gets 8000 and NVarChar 4000, the largest non-max
            // lengths, and other types get 4000, which fixed-size types ignore.
            if (Size == null)
            {
                if (this.Type == SqlDbType.VarChar)
                {
                    Parameter = new SqlParameter(this.Name, SqlDbType.VarChar, 8000);
                }
                else if (this.Type == SqlDbType.NVarChar)
                {
                    Parameter = new SqlParameter(this.Name, SqlDbType.NVarChar, 4000);
                }
                else
                {
                    Parameter = new SqlParameter(this.Name, this.Type, 4000);
                }
            }
            else
            {
                Parameter = new SqlParameter(this.Name, this.Type, this.Size.Value);
            }
            this.Parameter.Direction = this.Direction;
            // null은 DBNull로 바꾸어 DB의 NULL로 전달 (null 그대로면 SqlClient가 값 없이 DEFAULT로 보냄)
            this.Parameter.Value = value ?? DBNull.Value;
        }

        /// <summary>
        /// 핸들러의 강제적 변환 불가능시 자료형으로 변환시 에러를 발생하게 하기 위함
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Parameter.Value.ToString();
        }
    }
}
