/*
 * Opens the device's mail handler with a mailto link whose subject and body are URL-escaped.
 */
using UnityEngine;

public class EmailManager
{
    public static void SendEmail(string email, string subject, string body)
    {
        string mailto = "mailto:" + email + "?subject=" + MyEscapeURL(subject) + "&body=" + MyEscapeURL(body);

        Application.OpenURL(mailto);
    }

    static string MyEscapeURL(string url)
    {
        // Turns the escaper's plus signs into %20 so spaces show as spaces.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

}
