/*
 * Decodes a string by XOR-ing each of its characters with a key, and gives the text only to
 * callers inside this same assembly.
 */
using System.Text;

internal class Module1
{
    public static string SERT(string encoded, int key)
    {
        // Any other calling assembly gets null instead of text.
        if (System.Reflection.Assembly.GetExecutingAssembly().FullName == System.Reflection.Assembly.GetCallingAssembly().FullName)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (char value in encoded)
            {
                // The char cast keeps only the low 16 bits of key.
                stringBuilder.Append((char)(value ^ key));
            }
            return stringBuilder.ToString();
        }
        return null;
    }
}
