/// <summary>
/// Callback type and field bag carrying one monitor status update to the UI: scan session, text
/// with colour, level and indentation, and progress counters with an estimated time.
/// </summary>
public delegate void CallbackUIData(TSSMonUIData uiData);

public class TSSMonUIData
{
    public int nScanSession;
    public string wstrIP;
    public int nIDInfo;
    public int nInfoCount;
    public string wstrText;
    public byte nColor;
    public byte nLevel;
    public int nIdentation;
    public int nStyle;
    public int nProgress;
    public int nProgressOverall;
    public int nProgressIndex;
    public string wstrThreadID;
    public int nEstimatedTime;
}
