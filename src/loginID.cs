/// <summary>
/// Static id and server base address, shared process-wide and set before the menu is built.
/// </summary>
public class loginID
{
    public static string logedId;
    public static string urlFour = "http://sorat.play-server.example/Home/";
}
