/*
 * Adds a string extension that decodes HTML entities through System.Web.HttpUtility.HtmlDecode.
 */
namespace GooglePlay
{
    public static class HttpUtility
    {
        public static string Decode(this string valor)
        {
            return System.Web.HttpUtility.HtmlDecode(valor);
        }


    }
}
