/*
 * Decodes a string by XOR-ing each of its characters with a key, and gives the text only to
 * callers inside this same assembly.
 */
using System.Text;

internal class Module1
{
    public static string SERT(string e, int n)
    {
        // Any other calling assembly gets null instead of text.
        if (System.Reflection.Assembly.GetExecutingAssembly().FullName == System.Reflection.Assembly.GetCallingAssembly().FullName)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = e;
            int num = 0;
            while (num < text.Length)
            {
                char value = text[num];
                // The char cast keeps only the low 16 bits of n.
                stringBuilder.Append((char)(value ^ n));
                num++;
            }
            return stringBuilder.ToString();
        }
        return null;
    }
}
