using System;
using System.Runtime.InteropServices;

namespace EvveVia.Native
{
    /// <summary>
    /// These values go into dmDriverVersion, which is declared as short, so they must fit in 16
    /// bits.
    /// </summary>
    public enum DM_DriverVersion : int
    {
        Undefined = 0,
        WinNT31_351 = 0x0003,
        Win2000_XP = 0x0005,
        OverWinVista = 0x0401,
    }

    /// <summary>
    /// Field order and sizes must match the native DEVMODE layout exactly. Never reorder or insert
    /// fields. With CharSet.Auto the two 32-character strings marshal as wide characters on Windows
    /// NT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 1)]
    public struct DEVMODE_DISPLAY
    {
        /// <summary>
        /// Device Name는 반드시 32자이하여야 한다. 
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmDeviceName;
        /// <summary>
        /// The spec and driver versions, size and driver-extra byte count follow in this fixed
        /// order.
        /// </summary>
        public short dmSpecVersion;
        public short dmDriverVersion;

        /// <summary>
        /// 이 구조체의 크기
        /// </summary>
        public short dmSize;
        public short dmDriverExtra;
        /// <summary>
        /// Bits from DM_Fields say which of the following members hold valid data; the other
        /// members are ignored by Windows.
        /// </summary>
        public int dmFields;
        /// <summary>
        /// This position and the following orientation and fixed-output fields occupy the native
        /// union slot used by displays.
        /// </summary>
        public int dmPositionX;
        public int dmPositionY;
        public int dmDisplayOrientation;
        public int dmDisplayFixedOutput;
        public short dmColor;
        public short dmDuplex;
        public short dmYResolution;
        public short dmTTOption;
        public short dmCollate;
        /// <summary>
        /// 문서양식명은 반드시 32자이하여야 한다. 
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmFormName;
        public short dmLogPixels;
        /// <summary>
        /// These fields are the display mode: colour depth, width and height in pixels, and refresh
        /// rate.
        /// </summary>
        public int dmBitsPerPel;
        public int dmPelsWidth;
        public int dmPelsHeight;
        public int dmDisplayFlags;
        public int dmDisplayFrequency;
        public int dmICMMethod;
        public int dmICMIntent;
        public int dmMediaType;
        public int dmDitherType;
        public int dmReserved1;
        public int dmReserved2;
        public int dmPanningWidth;
        public int dmPanningHeight;
    }
	
    /// <summary>
    /// NoSet is one past the last real value and serves as an "unset" marker. It is not a Windows
    /// constant. The same pattern holds for the NoSet members below.
    /// </summary>
    public enum DM_Orientations : ushort
    {
        POTRAIT = 1,
        LANDSCAPE = 2,
        NoSet = 3
    }
	
    public enum DM_DefaultSources : ushort
    {
        /// <summary>
        /// 윗쪽 용지걸이
        /// </summary>
        DMBIN_UPPER = 1,
        /// <summary>
        /// Lower Paper Feed Cassette
        /// </summary>
        DMBIN_LOWER = 2,
        /// <summary>
        /// Bin numbers 12 and 13 are not declared, so those values have no name here.
        /// </summary>
        DMBIN_MIDDLE = 3,
        /// <summary>
        /// 수동 급지기
        /// </summary>
        DMBIN_MANUAL = 4,
        /// <summary>
        /// 편지지 수동삽입
        /// </summary>
        DMBIN_ENVELOPE = 5,
        /// <summary>
        /// Automatically feed an envelope. The printer must determine when an envelope is loaded and select the appropriate envelope feeder.
        /// </summary>
        DMBIN_ENVMANUAL = 6,
        DMBIN_AUTO = 7,
        /// <summary>
        /// 윗부분 트랙터 급지기
        /// </summary>
        DMBIN_TRACTOR = 8,
        DMBIN_SMALLFMT = 9,
        DMBIN_LARGEFMT = 10,
        DMBIN_LARGECAPACITY = 11,
        /// <summary>
        /// 용지카셋트 Cassette
        /// </summary>
        DMBIN_CASSETTE = 14,
        /// <summary>
        /// Specifies that the form description determines the paper tray to be selected. 
        /// For printer drivers, the user specifies the setting on the PAPER property sheet of the printer driver. 
        /// For applications, the DEVMODE structure returned by DocumentProperties can specify this setting.
        /// </summary>
        DMBIN_FORMSOURCE = 15,

        /// <summary>
        /// NoSet follows FORMSOURCE and is not a Windows bin.
        /// </summary>
        NoSet = 16,
    }

    public enum DM_Duplexs : ushort
    {
        /// <summary>
        /// 한면 인쇄
        /// </summary>
        DMDUP_SIMPLEX = 1,
        /// <summary>
        /// 단수인쇄(가로 넘김)
        /// </summary>
        DMDUP_VERTICAL = 2,
        /// <summary>
        /// 짝수인쇄(세로 넘김)
        /// </summary>
        DMDUP_HORIZONTAL = 3,

        NoSet = 4,
    }

    public enum DM_Colors : ushort
    {
        /// <summary>
        /// 흑백인쇄
        /// </summary>
        DMRES_MONOCHROME = 1,
        /// <summary>
        /// 컬러인쇄
        /// </summary>
        DMRES_COLOR = 2,

        NoSet = 3,
    }

    public enum DM_Collates : ushort
    {
        /// <summary>
        /// 순차인쇄
        /// </summary>
        DMCOLLATE_FALSE = 0,
        /// <summary>
        /// 페이지별인쇄
        /// </summary>
        DMCOLLATE_TRUE = 1,

        NoSet = 2,
    }

    public enum DM_ICMMethods : uint
    {
        /// <summary>
        /// ICM칼라매칭을 끔
        /// </summary>
        DMICMMETHOD_NONE = 1,
        /// <summary>
        /// ICM칼라 매칭을 운영체계가 수행
        /// </summary>
        DMICMMETHOD_SYSTEM = 2,
        /// <summary>
        /// ICM칼라 매칭을 인쇄서버가 수행
        /// </summary>
        DMICMMETHOD_DRIVER = 3,
        /// <summary>
        /// ICM칼라 매칭을 인쇄단말기가 수행
        /// </summary>
        DMICMMETHOD_DEVICE = 4,

        NoSet = 5,
    }

    public enum DM_ICMIntents : uint
    {
        DMICM_SATURATE = 1,
        DMICM_CONTRAST = 2,
        DMICM_COLORIMETRIC = 3,
        DMICM_ABS_COLORIMETRIC = 4,

        NoSet = 5,
    }

    public enum DM_MediaTypes : uint
    {
        DMMEDIA_STANDARD = 1,
        DMMEDIA_TRANSPARENCY = 2,
        DMMEDIA_GLOSSY = 3,

        NoSet = 4,
    }

    public enum DM_DitherTypes : uint
    {
        DMDITHER_NONE = 1,
        DMDITHER_COARSE = 2,
        DMDITHER_FINE = 3,
        DMDITHER_LINEART = 4,
        DMDITHER_ERRORDIFFUSION = 5,
        DMDITHER_RESERVED6 = 6,
        DMDITHER_RESERVED7 = 7,
        DMDITHER_RESERVED8 = 8,
        DMDITHER_RESERVED9 = 9,
        DMDITHER_GRAYSCALE = 10,

        NoSet = 11,
    }

    public enum DM_Nups : uint
    {
        DMNUP_SYSTEM = 1,
        DMNUP_ONEUP = 2,

        NoSet = 3,
    }

    /// <summary>
    /// These are single bits and are combined with OR; each marks one DEVMODE member as valid.
    /// </summary>
    [Flags]
    public enum DM_Fields : long
    {
        DM_ORIENTATION = 0x00000001L,
        DM_PAPERSIZE = 0x00000002L,
        DM_PAPERLENGTH = 0x00000004L,
        DM_PAPERWIDTH = 0x00000008L,
        DM_SCALE = 0x00000010L,
        /// <summary>
        /// The members are not in bit order; DEFAULTSOURCE and PRINTQUALITY sit above the POSITION
        /// bit. For example, ORIENTATION | PELSWIDTH = 0x00080001.
        /// </summary>
        DM_DEFAULTSOURCE = 0x00000200L,
        DM_PRINTQUALITY = 0x00000400L,
        DM_POSITION = 0x00000020L,
        DM_NUP = 0x00000040L,
        DM_DISPLAYORIENTATION = 0x00000080L,
        DM_COPIES = 0x00000100L,
        DM_COLOR = 0x00000800L,
        DM_DUPLEX = 0x00001000L,
        DM_YRESOLUTION = 0x00002000L,
        DM_TTOPTION = 0x00004000L,
        DM_COLLATE = 0x00008000L,
        DM_FORMNAME = 0x00010000L,
        DM_LOGPIXELS = 0x00020000L,
        DM_BITSPERPEL = 0x00040000L,
        DM_PELSWIDTH = 0x00080000L,
        DM_PELSHEIGHT = 0x00100000L,
        DM_DISPLAYFLAGS = 0x00200000L,
        DM_DISPLAYFREQUENCY = 0x00400000L,
        DM_ICMMETHOD = 0x00800000L,
        DM_ICMINTENT = 0x01000000L,
        DM_MEDIATYPE = 0x02000000L,
        DM_DITHERTYPE = 0x04000000L,
        DM_PANNINGWIDTH = 0x08000000L,
        DM_PANNINGHEIGHT = 0x10000000L,
        DM_DISPLAYFIXEDOUTPUT = 0x20000000L,
    }

    /// <summary>
    /// These are OR-able mode bits for DocumentProperties; the effect of each combination is
    /// described on DM_IN_PROMPT.
    /// </summary>
    [Flags]
    public enum DEVMODE_PARAMETER : int
    {
        /// <summary>
        /// DEVMODE 정보를 받아온다.
        /// </summary>
        DM_IN_BUFFER = 0x08,

        /// <summary>
        /// DEVMODE 구조체의 정보가 변경되었음.
        /// </summary>
        DM_OUT_BUFFER = 0x02,

        /// <summary>
        /// <para>DEVMODE 구조체의 정보가 변경될 경우 설정대화상자가 나타나도록 하려면 
        /// (이것은 DM_IN_BUFFER | DM_OUT_BUFFER | DM_IN_PROMPT)로 통합하여 사용해야 한다. 
        /// 이를 정리하면 다음과 같다.</para>
        /// <para>DM_OUT_BUFFER만을 이용하면 인쇄환경이 설정되지 않는다.</para>
        /// <para>DM_IN_BUFFER만을 이용하면, 이것은 -1과 같다.</para>
        /// <para>DM_IN_PROMPT만을 이용하면, 인쇄환경이 설정되지 않는다.</para>
        /// <para>DM_IN_BUFFER | DM_OUT_BUFFER 정보만을 이용하면 인쇄환경이 설정된다.</para>
        /// <para>DM_IN_BUFFER | DM_OUT_BUFFER | DM_IN_PROMPT 정보를 이용하면 인쇄환경대화상자가 나타나고 인쇄환경이 설정된다.</para>
        /// </summary>
        DM_IN_PROMPT = 0x04
    }

    /// <summary>
    /// This is passed with WM_COPYDATA. cbData must give the byte length of what lpData points to,
    /// and with LPStr that is the ANSI string length plus its terminator.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct COPYDATASTRUCT
    {
        /// <summary>
        /// You can use the COPYDATASTRUCT to pass data to another application. The dwData member can be used to pass data that the receiving application may need, such as an integer value. Microsoft Windows automatically transfers the structure and the value in dwData, without the need for the sending application to set the values in a shared memory block.
        /// </summary>
        public System.IntPtr dwData;

        /// <summary>
        /// Specifies the size, in bytes, of the data pointed to by the lpData member.
        /// </summary>
        public int cbData;

        /// <summary>
        /// Pointer to data to be passed to the receiving application. This member can be NULL.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    };

    /// <summary>
    /// An enumeration of the different notifications the shell can initiate.
    /// </summary>
    public enum ABNotify : int
    {
        /// <summary>
        /// The members take consecutive values from 0, matching the shell's numbering, so their
        /// order must not change.
        /// </summary>
        ABN_STATECHANGE = 0,
        ABN_POSCHANGED,
        ABN_FULLSCREENAPP,
        ABN_WINDOWARRANGE
    }

    /// <summary>
    /// An enumeration of the different messages in the form of constants that an appbar can send to the shell.
    /// </summary>
    public enum ABMsg : int
    {
        /// <summary>
        /// The values run 0 through 10 in this order. Inserting or reordering members changes the
        /// message sent to the shell.
        /// </summary>
        ABM_NEW = 0,
        ABM_REMOVE,
        ABM_QUERYPOS,
        ABM_SETPOS,
        ABM_GETSTATE,
        ABM_GETTASKBARPOS,
        ABM_ACTIVATE,
        ABM_GETAUTOHIDEBAR,
        ABM_SETAUTOHIDEBAR,
        ABM_WINDOWPOSCHANGED,
        ABM_SETSTATE
    }

    /// <summary>
    /// Contains information that the system needs to display notifications for app desktop toolbars.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct APPBARDATA
    {
        /// <summary>
        /// The size of the structure, in bytes.
        /// </summary>
        public int cbSize;
        /// <summary>
        /// The handle to the appbar window.
        /// </summary>
        public IntPtr hWnd;
        /// <summary>
        /// An application-defined message identifier. 
        /// The application uses the specified identifier for notification messages that it sends to the appbar identified by the hWnd member. 
        /// This member is used when sending the ABM_NEW message.
        /// </summary>
        public int uCallbackMessage;
        /// <summary>
        /// Value that specifies an edge of the screen.
        /// </summary>
        public int uEdge;
        /// <summary>
        /// The bounding rectangle of an application's appbar.
        /// </summary>
        public RECT rc;
        /// <summary>
        /// RESERVED
        /// </summary>
        public IntPtr lParam;
    }
}
