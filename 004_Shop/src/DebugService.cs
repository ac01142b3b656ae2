/// <summary>
/// Debug switches the debug screen sets and other screens read.
/// </summary>
public class DebugService
{
    public DebugData debugData = new DebugData();

    public class DebugData
    {
        public bool isTimerStop;
        public bool isAllOpen;
        public int gameIndex;
    }
}
