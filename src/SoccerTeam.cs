using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// One team: names, group, kits and its 11 members ([0] is the goalkeeper). Built-in teams have an
/// id above 0; teams the player makes or duplicates have id 0 and keep the built-in id they copy.
/// </summary>
[Serializable]
public class SoccerTeam
{
    [Serializable]
    public class SoccerTeamMember
    {
        public string m_avatarName;
        public SuperAvatar.eAvatarType m_avatarType;
        public int m_iShirtNumber;
    }

    public const int MEMBERS = 11;

    public int m_iId;
    public string m_oName;
    public string m_oGroup;
    public bool m_bFavorite;
    public int m_iCopyOfId;
    public AvatarData m_oAvatarTeamData;
    public AvatarData m_oAwayColorsTeamData;
    public AvatarData m_oGoalkeeperTeamData;
    public SoccerTeamMember[] m_aoMembers;

    //====================================================================================================================
    public bool isUserTeam()
    {
        return m_iId == 0;
    }
    //====================================================================================================================
    // The short name shown on the scoreboard: the name's first three letters.
    public string getCutName()
    {
        return m_oName.Substring(0, Math.Min(3, m_oName.Length)).ToUpperInvariant();
    }
    //====================================================================================================================
    public List<string> getPlayerNames()
    {
        List<string> asNames = new List<string>();
        foreach (SoccerTeamMember oMember in m_aoMembers)
            asNames.Add(oMember.m_avatarName);
        return asNames;
    }
    //====================================================================================================================
    // Gives member _iIndex the number; a member that had it takes the old one, so numbers stay unique.
    // True when such a swap was made (the caller keeps its backup), false when the number was free.
    public bool setMemberShirtNumber(int _iIndex, int _iNumber)
    {
        int iOld = m_aoMembers[_iIndex].m_iShirtNumber;
        m_aoMembers[_iIndex].m_iShirtNumber = _iNumber;
        for (int i = 0; i < m_aoMembers.Length; i++)
        {
            if (i != _iIndex && m_aoMembers[i].m_iShirtNumber == _iNumber)
            {
                m_aoMembers[i].m_iShirtNumber = iOld;
                return true;
            }
        }
        return false;
    }
    //====================================================================================================================
    // Dresses the avatar as member _iIndex: body, kit (the goalkeeper's over the team's), name and number.
    public void setAvatar(int _iIndex, SuperAvatar _oAvatar, bool _bUseAwayColors = false)
    {
        SoccerTeamMember oMember = m_aoMembers[_iIndex];
        _oAvatar.SetAvatarData(SceneSingleton<AvatarManager>.Instance.GetAvatar(oMember.m_avatarName, oMember.m_avatarType), false);
        _oAvatar.SetTeamData(_bUseAwayColors ? m_oAwayColorsTeamData : m_oAvatarTeamData);
        if (_iIndex == 0)
            _oAvatar.SetTeamData(m_oGoalkeeperTeamData, false);
        SoccerTeamExtension.applyUserCrest(_oAvatar, this);
        _oAvatar.SetPlayerName(oMember.m_avatarName);
        _oAvatar.SetPlayerNumber(oMember.m_iShirtNumber.ToString());
    }
    //====================================================================================================================
    // A stand-alone avatar by name, with no team.
    public static void setAvatar(SuperAvatar _oAvatar, string _sAvatarName)
    {
        _oAvatar.SetAvatarDataRandomizeMissing(SceneSingleton<AvatarManager>.Instance.GetAvatar(_sAvatarName), _sAvatarName);
        _oAvatar.SetPlayerName(_sAvatarName);
    }
    //====================================================================================================================
    // The crest: the player's painted one, else the built-in texture the kit names, else a blank one.
    public Sprite getCrest()
    {
        Texture2D oTexture = SceneSingleton<SoccerCrestManager>.Instance.getCrest(m_oName);
        SuperAvatar.ControlValue oCrest = m_oAvatarTeamData.getControlValue(SuperAvatar.kTeamCrest);
        if (oTexture == null && oCrest != null && SceneSingleton<AvatarResources>.Instance != null)
            oTexture = SceneSingleton<AvatarResources>.Instance.GetResource(SuperAvatar.kTeamCrest, oCrest.m_string) as Texture2D;
        if (oTexture == null)
            oTexture = SoccerCrestManager.newCrestTexture();
        return Sprite.Create(oTexture, new Rect(0, 0, oTexture.width, oTexture.height), new Vector2(0.5f, 0.5f));
    }
    //====================================================================================================================
    // A deep copy.
    public SoccerTeam clone()
    {
        return (SoccerTeam)UnityUtils.fromByteArray(toBytes());
    }
    //====================================================================================================================
    public bool sameAs(SoccerTeam _oTeam)
    {
        return toBytes().AsSpan().SequenceEqual(_oTeam.toBytes());
    }
    //====================================================================================================================
    byte[] toBytes()
    {
        using (MemoryStream oStream = new MemoryStream())
        {
            new BinaryFormatter().Serialize(oStream, this);
            return oStream.ToArray();
        }
    }
    //====================================================================================================================
    // Takes the kits and members of _oFrom (copies), and with _bAll its name, group and the rest too.
    public void copyFrom(SoccerTeam _oFrom, bool _bAll)
    {
        SoccerTeam oCopy = _oFrom.clone();
        m_oAvatarTeamData = oCopy.m_oAvatarTeamData;
        m_oAwayColorsTeamData = oCopy.m_oAwayColorsTeamData;
        m_oGoalkeeperTeamData = oCopy.m_oGoalkeeperTeamData;
        m_aoMembers = oCopy.m_aoMembers;
        if (!_bAll)
            return;
        m_iId = oCopy.m_iId;
        m_oName = oCopy.m_oName;
        m_oGroup = oCopy.m_oGroup;
        m_bFavorite = oCopy.m_bFavorite;
        m_iCopyOfId = oCopy.m_iCopyOfId;
    }
}
