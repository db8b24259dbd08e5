//====================================================================================================================
// Receives the tabs of the editor's top buttons (TopButtons).
public interface ITopButtonReceiver
{
    void OnAssetsPressed();
    void OnModifiersPressed();
    void OnColorsPressed();
}
