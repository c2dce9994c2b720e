/*
 * A Hashtable of string keys and values read from key=value text, one pair per line, from a file
 * or a string, and writable back to a file.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;

public class Properties : Hashtable
{
    private static readonly char KEY_SEPARATOR_CHAR = '=';
    private static readonly char[] COMMENT_CHARS = {
        ';',
        '#'};

    public Properties()
    {
    }

    public string GetValue(string key)
    {
        return (string)this[key];
    }

    public void LoadByFile(string file, Encoding encoding)
    {
        StreamReader sr = null;
        try
        {
            sr = new StreamReader(file, encoding);
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                LoadLine(line);
            }
        }
        finally
        {
            if (sr != null)
            {
                try
                {
                    sr.Close();
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }
    }

    public void Save(string file, Encoding encoding)
    {
        StreamWriter sw = null;
        StringBuilder sb = new StringBuilder();
        try
        {
            // The file is overwritten. Entries come out in Hashtable enumeration order, not in the
            // order they were loaded.
            sw = new StreamWriter(file, false, encoding);
            IDictionaryEnumerator e = GetEnumerator();
            while (e.MoveNext())
            {
                sb.Append(e.Key).Append('=').Append(e.Value);
                sw.WriteLine(sb.ToString());
                sb.Remove(0, sb.Length);
            }
        }
        finally
        {
            if (sw != null)
            {
                try
                {
                    sw.Close();
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }
    }

    /// <summary>
    /// Skips empty lines, lines starting with ; or #, and lines with no '='. The key is everything
    /// before the first '=', untrimmed, so a=b=c gives key a and value b=c.
    /// </summary>
    private bool LoadLine(string line)
    {
        if (line.Length == 0)
        {
            return false;
        }
        if (Array.IndexOf(COMMENT_CHARS, line[0]) >= 0)
        {
            return false;
        }
        int sp = line.IndexOf(KEY_SEPARATOR_CHAR);
        if (sp == -1)
        {
            return false;
        }
        string key = line.Substring(0, sp);
        string val = line.Substring(sp + 1, line.Length - sp - 1);
        // The literal text backslash-r backslash-n in a value becomes a real CR LF line break.
        val = val.Replace("\\r\\n", "\r\n");
        // Hashtable.Add throws on a key that is already present, so a repeated key stops the load
        // at that line.
        Add(key, val);
        return true;
    }

    public void LoadByString(string text)
    {
        using (StringReader sr = new StringReader(text))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                LoadLine(line);
            }
        }
    }
}
