namespace EvveVia.Configurations {
    // <summary>
    // 설정값 클래스 만들기 예제
    // Properties에 가보면 Settings.settings라는 파일이 있을 것입니다.
    // 더블 클릭해서 열어 봅니다.
    // 여기 Userscope를 만들고 만들고자 하는 설정값을 입력해 줍니다.
    // 작성을 마치고 저장하면 Settings.Designer.cs파일이 생길 것입니다.
    // 이 파일은 자동 생성되는데 Constructor 부분만 수정하여 싱글톤으로 사용할 수 있게 만듭니다.
    // 명령줄(Read/Write 기준)에서 UserSettings.Default.* 으로 사용가능하게 됩니다.
    // 1. 생성된 Settings.Designer.cs 파일을 LANSARA/EvveVia/Configurations/Settings 폴더로 이동 후
    // namespace를 EvveVia.Configurations.Settings.Designer로 변경해줍니다.
    // 2. UserSettings.cs 파일을 추가 합니다. (싱글톤 부분을 추가해줍니다.)
    // 3. ApplicationSettingsBaseSample.cs 지우셔도 됩니다.
    /// </summary>
    public class ApplicationSettingsBaseSample {
        /// <summary>
        /// Empty placeholder type; it holds no state and nothing here calls it, so it can be
        /// removed once the designer settings class and UserSettings are in place.
        /// </summary>
        public ApplicationSettingsBaseSample() { }
    }
}
