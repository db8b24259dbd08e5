using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a team's crest on a crest avatar.
/// </summary>
public static class SoccerTeamExtension
{
    //====================================================================================================================
    // The team's kit and crest; with no team (an undecided slot) no crest, and the label shows instead.
    public static void SetCrest(this SuperAvatar _oCrest, SoccerTeam _oTeam, string _sLabel)
    {
        if (_oTeam == null)
        {
            _oCrest.SetAsset(SuperAvatar.kTeamCrest, "");
            _oCrest.SetPlayerName(_sLabel);
            return;
        }
        _oCrest.SetTeamData(_oTeam.m_oAvatarTeamData);
        _oCrest.SetPlayerName("");
        applyUserCrest(_oCrest, _oTeam);
    }
    //====================================================================================================================
    // A painted crest is not one of the avatar resources: its texture goes straight on the crest control's objects.
    public static void applyUserCrest(SuperAvatar _oAvatar, SoccerTeam _oTeam)
    {
        Texture2D oTexture = SceneSingleton<SoccerCrestManager>.Instance.getCrest(_oTeam.m_oName);
        int iControl = _oAvatar.m_controlList.FindIndex(oControl => oControl.m_name == SuperAvatar.kTeamCrest);
        if (oTexture == null || iControl < 0)
            return;

        SuperAvatar.CustomizationControl oCrestControl = _oAvatar.m_controlList[iControl];
        string sProperty = oCrestControl.m_string.Length > 0 ? oCrestControl.m_string : "_diffuse";
        foreach (Transform oObject in oCrestControl.m_controlObjects)
        {
            Renderer oRenderer = oObject.GetComponent<Renderer>();
            Projector oProjector = oObject.GetComponent<Projector>();
            Image oImage = oObject.GetComponent<Image>();
            if (oRenderer != null)
                oRenderer.material.SetTexture(sProperty, oTexture);
            if (oProjector != null)
                oProjector.material.SetTexture(sProperty, oTexture);
            if (oImage != null)
            {
                oImage.enabled = true;
                oImage.material.SetTexture(sProperty, oTexture);
            }
        }
    }
}
