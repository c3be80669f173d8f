using System;

namespace System
{
    public static class ExceptionExtension
    {
        public static int LineNumber(this Exception e)
        {
            int linenum = 0;
            try
            {
                // Parses whatever follows the last ":line" in the trace. With no line info, or
                // other text after the number, the parse fails and 0 is returned.
                linenum = Convert.ToInt32(e.StackTrace.Substring(e.StackTrace.LastIndexOf(":line") + 5));
            }
            catch
            {
                //stack trace is not available!
            }
            return linenum;
        }
    }
}
