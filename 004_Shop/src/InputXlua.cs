/// <summary>
/// Remote switches of the menu: the challenge button (coldchallenge, from level coldLevel), the
/// message button (coldstage1) and the GDPR button (coldstage2). All are off unless set.
/// </summary>
public class InputXlua
{
    public static InputXlua Inst { get; } = new InputXlua();

    public bool coldchallenge;
    public int coldLevel;
    public bool coldstage1;
    public bool coldstage2;
}
