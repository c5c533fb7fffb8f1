/*
 * Two string filters for text headed into JSON. escape rewrites characters so the result can sit
 * between the quotes of a JSON string. removeSpecialChars drops quotes and backslashes and turns
 * the listed control characters into spaces. Both return an empty string for null or empty input
 * and scan one UTF-16 code unit at a time.
 */
using System;
using System.Text;

public static class JsonEscape
{
    /**
     * クオート・スペースなどのエスケープ処理を行う.
     */
    public static string escape(string s)
    {
        if (s == null || s.Length == 0)
        {
            return string.Empty;
        }

        char c;
        int i;
        int len = s.Length;
        var sb = new StringBuilder(len + 4);
        string t;

        for (i = 0; i < len; i += 1)
        {
            c = s[i];
            switch (c)
            {
                case '\\':
                case '"':
                    sb.Append('\\');
                    sb.Append(c);
                    break;
                // The forward slash is escaped too, giving "\/", which JSON readers accept as a
                // plain slash.
                case '/':
                    sb.Append('\\');
                    sb.Append(c);
                    break;
                case '\b':
                    sb.Append("\\b");
                    break;
                case '\t':
                    sb.Append("\\t");
                    break;
                case '\n':
                    sb.Append("\\n");
                    break;
                case '\f':
                    sb.Append("\\f");
                    break;
                case '\r':
                    sb.Append("\\r");
                    break;
                default:
                    if (c > 0x7F)
                    {
                        t = "\\u" + ((Int32)c).ToString("x4");
                        sb.Append(t);
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        return sb.ToString();
    }

    /**
     * ユーザ名に含まれる特殊文字を削除します.
     */
    public static string removeSpecialChars(string s)
    {
        if (s == null || s.Length == 0)
        {
            return string.Empty;
        }

        char c;
        int i;
        int len = s.Length;
        var sb = new StringBuilder(len);

        for (i = 0; i < len; i += 1)
        {
            c = s[i];
            switch (c)
            {
                case '\\':
                case '"':
                    continue;
                case '\'':
                    continue;
                case '\b':
                case '\t':
                case '\n':
                case '\f':
                case '\r':
                    // Each of these control characters becomes one space, so "a\"b\nc" becomes "ab
                    // c".
                    sb.Append(" ");
                    break;
                default:
                    sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }
}
