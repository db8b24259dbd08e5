/*
 * Stores an avatar as an array of named control values, saved and loaded with BinaryFormatter.
 * Only the values array goes to the file. After every load and save, FixStuff moves a
 * "headAccesory" entry to position 1 and draws a random flag index once per instance, which Clone
 * carries over.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using UnityEngine;
using UnityEngine.SceneManagement;
using static SuperAvatar;

[Serializable]
public class AvatarData
{
    public ControlValue[] values;
    /// <summary>
    /// -1 means not yet drawn; SaveToBinary doesn't write it, so a new instance loaded from a file
    /// gets a fresh random index.
    /// </summary>
    private int m_flagIndex = -1;

    public void LoadFromBinary(String fullName)
    {
        var bf = new BinaryFormatter();
        using FileStream file = File.Open(fullName, FileMode.Open);
        values = (ControlValue[])bf.Deserialize(file);
        file.Close();
        FixStuff();
    }

    public static AvatarData LoadFromBinary(TextAsset asset)
    {
        AvatarData ret = new AvatarData();
        var bf = new BinaryFormatter();
        var stream = new MemoryStream(asset.bytes);
        ret.values = (ControlValue[])bf.Deserialize(stream);
        ret.FixStuff();
        return ret;
    }

    public void SaveToBinary(String fullName)
    {
        using FileStream file = File.Create(fullName);
        var bf = new BinaryFormatter();
        bf.Serialize(file, values);
        file.Close();
        // Runs after writing, so the file holds the values as they were before this pass.
        FixStuff();
    }

    public int GetFlagIndex()
    {
        if (m_flagIndex == -1)
            FixStuff();
        return m_flagIndex;
    }

    public void FixStuff()
    {
        if (m_flagIndex == -1)
            m_flagIndex = SceneSingleton<FlagManager>.Instance.GetRandomIndex();
        bool didFind = false;
        // Scans from the end, so when several entries share the name only the last is moved.
        // Example: [gender, hair, headAccesory] becomes [gender, headAccesory, hair].
        for (int i = values.Length - 1; i >= 0; --i)
        {
            if (values[i].m_name == "headAccesory")
            {
                didFind = true;
                var temp = UnityUtils.toList(values);
                var headAccesoryValue = temp[i];

                temp.RemoveAt(i);
                temp.Insert(1, headAccesoryValue);
                values = temp.ToArray();
            }
            if (didFind)
                break;
        }
        //this block is only needed to fix older avatar files
        if (!didFind)
        {
            var temp = UnityUtils.toList(values);
            // Files without the entry get an empty one at position 1; Insert(1) needs at least one
            // existing value.
            temp.Insert(1, new ControlValue("headAccesory", ""));
            values = temp.ToArray();
        }
    }

    public bool IsMale()
    {
        for (int i = 0; i < values.Length; ++i)
        {
            if (values[i].m_name == "gender")
            {
                // A gender value near 0 means male; a missing gender entry logs a warning and
                // counts as male.
                return UnityUtils.approximately(values[i].m_float, 0f);
            }
        }
        Debug.LogWarning("No gender in avatar");
        return true;
    }

    #region Getter/Setter
    public ControlValue getControlValue(string sName)
    {
        // Returns the default ControlValue when no entry has that name.
        return Array.Find(values, (oCV) => { return oCV.m_name == sName; });
    }

    public void SetControlValue(ControlValue _oControlValue)
    {
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i].m_name == _oControlValue.m_name)
            {
                // Only the first matching entry is replaced; an unknown name adds nothing.
                values[i] = _oControlValue;
                break;
            }
        }
    }

    #endregion
    
    public bool empty() { return values.Length == 0; }
    #region cloning
    public AvatarData Clone()
    {
        AvatarData ret = new AvatarData();
        ret.values = new ControlValue[values.Length];
        values.CopyTo(ret.values, 0);
        // Copied so that the clone doesn't draw a new random flag.
        ret.m_flagIndex = m_flagIndex;
        return ret; 
    }
    #endregion
}
