namespace HYDRO.Core.Models
{
    /// <summary>
    /// The state of the link to the logger's virtual COM port, held by HydroSetting.CONNECTION_STATE.
    /// </summary>
    public enum VIR_COM_STATE
    {
        NOT_CONNECTED,
        CONNECTED
    }
}
