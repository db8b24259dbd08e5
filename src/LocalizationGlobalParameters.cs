/*
 * Holds named string values that I2 Localization reads when a translation contains a parameter.
 * The game writes them with SetParam, and I2 asks for them through GetParameterValue.
 */
using System.Collections.Generic;
using I2.Loc;

//====================================================================================================================
// Values for the {[NAME]} parameters of the translations (team names, scores...), set by the game as they change.
public class LocalizationGlobalParameters : Singleton<LocalizationGlobalParameters>, ILocalizationParamsManager
{
    /// <summary>
    /// Keys are parameter names; a second SetParam on the same name replaces the value.
    /// </summary>
    Dictionary<string, string> m_oParams = new Dictionary<string, string>();

    //====================================================================================================================
    public LocalizationGlobalParameters()
    {
        // Registering in the constructor means I2 can query values from the moment the singleton
        // exists.
        LocalizationManager.ParamManagers.Add(this);
    }
    //====================================================================================================================
    public void SetParam(string _sName, string _sValue)
    {
        m_oParams[_sName] = _sValue;
    }
    //====================================================================================================================
    public string GetParameterValue(string _sParam)
    {
        string sValue;
        // An unknown name gives null.
        return m_oParams.TryGetValue(_sParam, out sValue) ? sValue : null;
    }
}
