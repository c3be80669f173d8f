namespace System.Windows
{
    /// <summary>Only the type: nothing here opens a window.</summary>
    public class Window
    {
    }
}
