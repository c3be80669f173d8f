namespace System.Windows
{
    /// <summary>Only the types a command's code names: nothing here shows a message.</summary>
    public enum MessageBoxButton { OK }

    public enum MessageBoxImage { Information }

    public enum MessageBoxResult { None }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            throw new NotSupportedException();
        }
    }
}
