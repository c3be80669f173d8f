/*
 * Launches Windows tools, consoles, Control Panel items and folders, one public static method per
 * target, each making a single Process.Start call and returning without waiting for the started
 * program. Targets take three forms: a bare program or file name (an executable, an .msc console
 * or a .cpl file), the control program with a "/name" canonical Control Panel name, or control
 * with a file or keyword argument or none. The class holds no state, so methods can be called in
 * any order and any number of times, and every call starts a new process. Errors from
 * Process.Start, such as a name Windows cannot resolve, are not caught and reach the caller.
 */
using System.Diagnostics;

namespace EvveVia
{
    /// <summary>
    /// Static, with no fields, so every method is independent of the others and needs no setup call
    /// first.
    /// </summary>
    public static class SystemCommands
    {
        public static void DirectX진단도구(){
            // No path or extension is given, so which program runs is decided by how Windows
            // resolves the name at call time; a name it cannot find makes Process.Start throw.
            Process.Start("dxdiag");
        }
        public static void iexplore(){
            // The Process object that Process.Start returns is not kept here or in any other
            // method, so callers get no handle to wait on or inspect the started program.
            Process.Start("iexplore");
        }
        public static void iexpress(){
            Process.Start("iexpress");
        }
        public static void NAP클라이언트구성(){
            // An .msc console file is named directly instead of being passed to mmc, so it only
            // opens if Windows associates the file type with a program.
            Process.Start("napclcfg.msc");
        }
        public static void ODBC관리자(){
            // The .cpl file goes to control as an argument, while methods such as 네트워크연결 hand a
            // .cpl straight to Process.Start as the file name; both forms occur in this class.
            Process.Start("control", "odbccp32.cpl");
        }
        public static void odbc데이터원본관리자(){
            // A different target from ODBC관리자: this starts the odbcad32 program itself, not
            // control with odbccp32.cpl.
            Process.Start("odbcad32");
        }
        public static void RemoteApp및데스크톱연결(){
            // The whole argument string reaches control as one command line, and control reads the
            // canonical item name that follows "/name".
            Process.Start("control", "/name Microsoft.RemoteAppAndDesktopConnections");
        }
        public static void SQL서버클라이언트네트워크도구(){
            Process.Start("cliconfg");
        }
        public static void TPM관리(){
            Process.Start("tpm.msc");
        }
        public static void WindowsCardSpace() {
            Process.Start("control", "/name Microsoft.CardSpace");
        }

        public static void WindowsDefender() {
            // Same pattern as the other "/name" methods; only the canonical name after the switch
            // differs.
            Process.Start("control", "/name Microsoft.WindowsDefender");
        }

        public static void WindowsDVDMaker(){
            Process.Start("dvdmaker");
        }

        public static void WindowsPowerShell(){
            // Started with no arguments, so no script or command is run beyond opening the
            // program.
            Process.Start("powershell");
        }

        public static void WindowsPowerShellISE(){
            Process.Start("powershell_ise");
        }

        public static void WMI관리(){
            Process.Start("wmimgmt.msc");
        }

        public static void xps뷰어(){
            Process.Start("xpsrchvw");
        }
        public static void 가젯설정바탕화면() {
            Process.Start("control", "/name Microsoft.DesktopGadgets");
        }
        public static void 가젯설정사이드바(){
            Process.Start("control", "/name Microsoft.WindowsSidebarProperties");
        }

        public static void 개인설정() {
            Process.Start("control", "/name Microsoft.Personalization");
        }

        public static void 게임컨트롤러() {
            Process.Start("control", "/name Microsoft.GameControllers");
        }
        public static void 계산기() {
            Process.Start("calc");
        }
        public static void 고급사옹자계정() {
            Process.Start("netplwiz");
        }
        public static void 공유폴더내용() {
            Process.Start("fsmgmt.msc");
        }
        public static void 공유폴더만들기마법사() {
            Process.Start("shrpubw");
        }
        public static void 관리도구() {
            Process.Start("control", "/name Microsoft.AdministrativeTools");
        }
        public static void 관리부여관리자() {
            Process.Start("azman.msc");
        }
        public static void 관리센터() {
            // The .cpl is passed as the file name, unlike the control-with-argument form used by
            // 메일설정.
            Process.Start("wscui.cpl");
        }
        public static void 관리콘솔() {
            // No console file is passed, so mmc opens with no snap-ins loaded.
            Process.Start("mmc");
        }
        public static void 구성요소서비스() {
            Process.Start("comexp.msc");
        }
        public static void 국가및언어() {
            // Another .cpl named directly rather than through control.
            Process.Start("intl.cpl");
        }
        public static void 그림판() {
            Process.Start("mspaint");
        }
        public static void 글꼴() {
            Process.Start("control", "/name Microsoft.Fonts");
        }
        public static void 기본프로그램() {
            // Goes through control with a canonical name; 기본프로그램설정 just below starts the
            // computerdefaults program instead, so the two open different targets.
            Process.Start("control", "/name Microsoft.DefaultPrograms");
        }
        public static void 기본프로그램설정() {
            Process.Start("computerdefaults");
        }
        public static void 나레이터() {
            Process.Start("narrator");
        }
        public static void 날짜및시간() {
            Process.Start("timedate.cpl");
        }
        public static void 내문서폴더() {
            // The bare name is passed unchanged and the class builds no folder path, so whether a
            // folder opens rests on Windows resolving this name; 내비디오폴더, 내사진폴더, 다운로드폴더, 즐겨찾기폴더 and
            // 최근파일 work the same way.
            Process.Start("documents");
        }
        public static void 내비디오폴더() {
            Process.Start("videos");
        }
        public static void 내사진폴더() {
            Process.Start("pictures");
        }
        public static void 네트워크및공유센터() {
            Process.Start("control", "/name Microsoft.NetworkAndSharingCenter");
        }
        public static void 네트워크설정도구() {
            // control with a .cpl file argument, the same form as ODBC관리자 and 메일설정.
            Process.Start("control", "netsetup.cpl");
        }
        public static void 네트워크연결() {
            Process.Start("ncpa.cpl");
        }
        public static void 네트워크프로젝터에연결() {
            Process.Start("netproj");
        }
        public static void 녹음기() {
            Process.Start("soundrecorder");
        }
        public static void 다운로드폴더() {
            Process.Start("downloads");
        }
        public static void 데이터실행방지() {
            Process.Start("systempropertiesdataexecutionprevention");
        }
        public static void 돋보기() {
            Process.Start("magnify");
        }
        public static void 동기화센터() {
            Process.Start("mobsync");
        }
        public static void 드라이버확인프로그램관리자() {
            Process.Start("verifier");
        }
        public static void 디스크관리() {
            Process.Start("diskmgmt.msc");
        }
        public static void 디스크정리() {
            Process.Start("cleanmgr");
        }
        public static void 디스크조각모음() {
            Process.Start("dfrgui");
        }
        public static void 디스플레이() {
            Process.Start("control", "/name Microsoft.Display");
        }
        public static void 디스플레이색보정() {
            Process.Start("dccw");
        }
        public static void 디지타이저보정도구() {
            Process.Start("mip");
        }
        public static void 레지스트리편집기() {
            Process.Start("regedit");
        }
        public static void 로그오프() {
            // Ends the user's session as soon as the process starts; nothing here asks for
            // confirmation first.
            Process.Start("logoff");
        }
        public static void 로컬그룹정책편집기() {
            Process.Start("gpedit.msc");
        }
        public static void 로컬보안정책() {
            Process.Start("secpol.msc");
        }
        public static void 로컬사용자및그룹() {
            Process.Start("lusrmgr.msc");
        }
        public static void 리소스모니터() {
            Process.Start("resmon");
        }
        public static void 마우스속성() {
            Process.Start("main.cpl");
        }
        public static void 메모장() {
            Process.Start("notepad");
        }
        public static void 메일설정() {
            // The .cpl is handed to control as an argument instead of being started directly.
            Process.Start("control", "mlcfg32.cpl");
        }
        public static void 명령프롬프트() {
            Process.Start("cmd");
        }
        public static void 모바일센터() {
            Process.Start("mblctr");
        }
        public static void 문자표() {
            Process.Start("charmap");
        }
        public static void 문제단계레코더() {
            Process.Start("psr");
        }
        public static void 문제해결() {
            Process.Start("control", "/name Microsoft.Troubleshooting");
        }
        public static void 미디어플레이어() {
            Process.Start("wmplayer");
        }
        public static void 백업및복원() {
            Process.Start("control", "/name Microsoft.BackupAndRestoreCenter");
        }
        public static void 보호된컨텐츠마이그레이션() {
            Process.Start("dpapimig");
        }
        public static void 복구() {
            Process.Start("control", "/name Microsoft.Recovery");
        }
        public static void 복구디스크만들기() {
            // Starts the same program as 시스템복구디스크만들기, so the two methods behave the same.
            Process.Start("recdisc");
        }
        public static void 볼륨믹서() {
            Process.Start("sndvol");
        }
        public static void 블루투스장치() {
            Process.Start("control", "/name Microsoft.BluetoothDevices");
        }
        public static void 블루투스파일전송() {
            Process.Start("fsquirt");
        }
        public static void 사용자계정() {
            // control is given a bare keyword rather than a "/name" item, and 사용자계정고급 passes
            // userpasswords2 instead, which opens a separate dialog.
            Process.Start("control", "userpasswords");
        }
        public static void 사용자계정고급() {
            Process.Start("control", "userpasswords2");
        }
        public static void 사용자계정컨트롤설정() {
            Process.Start("useraccountcontrolsettings");
        }
        public static void 사용자정의문자편집기() {
            Process.Start("eudcedit");
        }
        public static void 사용환경전송() {
            Process.Start("migwiz");
        }
        public static void 색관리() {
            Process.Start("control", "/name Microsoft.ColorManagement");
        }
        public static void 색인옵션() {
            Process.Start("control", "/name Microsoft.IndexingOptions");
        }
        public static void 서비스() {
            // An .msc file named directly, like the other console methods, so it depends on the
            // .msc file association.
            Process.Start("services.msc");
        }
        public static void 성능모니터() {
            Process.Start("perfmon.msc");
        }
        public static void 성능옵션() {
            Process.Start("systempropertiesperformance");
        }
        public static void 성능정보및도구() {
            Process.Start("control", "/name Microsoft.PerformanceInformationAndTools");
        }
        public static void 소리() {
            // The .cpl is passed as the file name, the same as 시스템속성 and 화면해상도.
            Process.Start("mmsys.cpl");
        }
        public static void 스캐너마법사() {
            Process.Start("wiaacmgr");
        }
        public static void 스캐너및카메라() {
            Process.Start("control", "/name Microsoft.ScannersAndCameras");
        }
        public static void 스티커메모() {
            Process.Start("stikynot");
        }
        public static void 시스템() {
            Process.Start("control", "/name Microsoft.System");
        }
        public static void 시스템복원() {
            Process.Start("rstrui");
        }
        public static void 시스템구성() {
            Process.Start("msconfig");
        }
        public static void 시스템복구디스크만들기() {
            // Same target as 복구디스크만들기.
            Process.Start("recdisc");
        }
        public static void 시스템속성() {
            // The general system properties .cpl is opened here, while each 시스템속성_ method below
            // starts its own systemproperties program rather than passing a page choice to
            // sysdm.cpl.
            Process.Start("sysdm.cpl");
        }
        public static void 시스템속성_고급() {
            Process.Start("systempropertiesadvanced");
        }
        public static void 시스템속성_시스템보고(){
            // The target is the systempropertiesprotection program; the method name is used as it
            // stands.
            Process.Start("systempropertiesprotection");
        }
        public static void 시스템속성_원격() {
            Process.Start("systempropertiesremote");
        }
        public static void 시스템속성_컴퓨터이름(){
            Process.Start("systempropertiescomputername");
        }
        public static void 시스템속성_하드웨어(){
            Process.Start("systempropertieshardware");
        }
        public static void 시스템정보() {
            Process.Start("msinfo32");
        }
        public static void 악성소프트웨어제거툴(){
            Process.Start("mrt");
        }
        public static void 알림영역아이콘() {
            Process.Start("control", "/name Microsoft.NotificationAreaIcons");
        }
        public static void 오프라인파일() {
            Process.Start("control", "/name Microsoft.OfflineFiles");
        }
        public static void 워드패드() {
            Process.Start("write");
        }
        public static void 원격데스크탑연결() {
            Process.Start("mstsc");
        }
        public static void 위치및기타센서() {
            Process.Start("control", "/name Microsoft.LocationAndOtherSensors");
        }
        public static void 위치정보() {
            Process.Start("telephon.cpl");
        }
        public static void 윈도우계정데이터베이스보안() {
            Process.Start("syskey");
        }
        public static void 윈도우기능() {
            Process.Start("optionalfeatures");
        }
        public static void 윈도우메모리진단() {
            Process.Start("mdsched");
        }
        public static void 윈도우모바일센터() {
            Process.Start("control", "/name Microsoft.MobilityCenter");
        }
        public static void 윈도우방화벽() {
            Process.Start("firewall.cpl");
        }
        public static void 윈도우방화벽고급설정() {
            Process.Start("wf.msc");
        }
        public static void 윈도우버전() {
            Process.Start("winver");
        }
        public static void 윈도우스크립트호스트() {
            // No script path is passed, so only the script host program itself starts.
            Process.Start("wscript");
        }
        public static void 윈도우업데이트() {
            Process.Start("control", "/name Microsoft.WindowsUpdate");
        }
        public static void 음성속성(){
            Process.Start("control", "/name Microsoft.TextToSpeech");
        }
        public static void 음성인식() {
            Process.Start("control", "/name Microsoft.SpeechRecognition");
        }
        public static void 이벤트뷰어() {
            Process.Start("eventvwr.msc");
        }
        public static void 인쇄관리() {
            Process.Start("printmanagement.msc");
        }
        public static void 인증서관리자() {
            Process.Start("certmgr.msc");
        }
        public static void 인터넷속성() {
            Process.Start("control", "/name Microsoft.InternetOptions");
        }
        public static void 자격증명관리자() {
            Process.Start("control", "/name Microsoft.CredentialManager");
        }
        public static void 자녀보호() {
            Process.Start("control", "/name Microsoft.ParentalControls");
        }
        public static void 자동실행() {
            Process.Start("control", "/name Microsoft.AutoPlay");
        }
        public static void 작업관리자() {
            Process.Start("taskmgr");
        }
        public static void 작업스케줄러() {
            Process.Start("taskschd.msc");
        }
        public static void 작업표시줄및시작메뉴설정() {
            Process.Start("control", "/name Microsoft.TaskbarAndStartMenu");
        }
        public static void 장치관리자() {
            Process.Start("devmgmt.msc");
        }
        public static void 장치및프린터(){
            // control receives a keyword argument, the same form as 폴더옵션 and 사용자계정.
            Process.Start("control", "printers");
        }
        public static void 장치추가() {
            Process.Start("devicepairingwizard");
        }
        public static void 저장된사용자이름및암호(){
            Process.Start("credwiz");
        }
        public static void 전원옵션() {
            Process.Start("control", "/name Microsoft.PowerOptions");
        }
        public static void 전화걸기() {
            Process.Start("dialer");
        }
        public static void 접근성센터() {
            Process.Start("control", "/name Microsoft.EaseOfAccessCenter");
        }
        public static void 정책결과집합() {
            Process.Start("rsop.msc");
        }
        public static void 제어판() {
            // control with no argument, which opens the main Control Panel view rather than a
            // single item.
            Process.Start("control");
        }
        public static void 주변사람찾기(){
            Process.Start("control", "/name Microsoft.PeopleNearMe");
        }
        public static void 즐겨찾기폴더() {
            Process.Start("favorites");
        }
        public static void 지원진단도구() {
            // No arguments are given, so no specific diagnostic is chosen at launch.
            Process.Start("msdt");
        }
        public static void 컴퓨터관리() {
            Process.Start("compmgmt.msc");
        }
        public static void 클리어타입텍스트튜너() {
            Process.Start("cttune");
        }
        public static void 키보드속성() {
            Process.Start("control", "/name Microsoft.Keyboard");
        }
        public static void 탐색기() {
            // Started with no arguments, so no folder or file is selected up front.
            Process.Start("explorer");
        }
        public static void 파일서명확인() {
            Process.Start("sigverif");
        }
        public static void 파일시스템암호화() {
            Process.Start("rekeywiz");
        }
        public static void 팩스커버편집기() {
            Process.Start("fxscover");
        }
        public static void 펜및터치() {
            Process.Start("tabletpc.cpl");
        }
        public static void 폴더옵션() {
            // Keyword form of control, like 장치및프린터.
            Process.Start("control", "folders");
        }
        public static void 표시언어설치및제거() {
            Process.Start("lpksetup");
        }
        public static void 프로그램가져오기(){
            Process.Start("control", "/name Microsoft.GetPrograms");
        }
        public static void 프로그램및기능() {
            Process.Start("appwiz.cpl");
        }
        public static void 프로젝트연결() {
            // Starts the same program as 화면전환 below, so both methods have the same effect.
            Process.Start("displayswitch");
        }
        public static void 프리젠테이셔설정() {
            Process.Start("presentationsettings");
        }
        public static void 프린터마이그레이션() {
            Process.Start("printbrmui");
        }
        public static void 필기장() {
            Process.Start("journal");
        }
        public static void 하드웨어추가마법사() {
            Process.Start("hdwwiz");
        }
        public static void 홈그륩() {
            Process.Start("control", "/name Microsoft.HomeGroup");
        }
        public static void 화면전환() {
            // Same target as 프로젝트연결.
            Process.Start("displayswitch");
        }
        public static void 화면해상도() {
            Process.Start("desk.cpl");
        }
        public static void 화상키보드() {
            Process.Start("osk");
        }
        public static void 최근파일(){
            // A bare name like 내문서폴더; no folder path is built here.
            Process.Start("recent");
        }
    }
}
