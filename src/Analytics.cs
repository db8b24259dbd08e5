/*
 * Wraps Unity Analytics events, tagging them with the active scene name and turning an optional
 * extra-data object into a dictionary of its public fields. m_bEnabled gates every send.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;
using System.Reflection;

public static class Analytics
{
    public static bool m_bEnabled = true;

    public static void SendSceneStart( System.Object oExtraData = null )
    {
        if (m_bEnabled)
            UnityEngine.Analytics.AnalyticsEvent.LevelStart(SceneManager.GetActiveScene().name, objectToDictionary(oExtraData));
    }

    public static void SendSceneEnd( System.Object oExtraData = null )
    {
        if (m_bEnabled)
            UnityEngine.Analytics.AnalyticsEvent.LevelQuit(SceneManager.GetActiveScene().name, objectToDictionary(oExtraData));
    }

    public static void Send( string name, System.Object oExtraData = null )
    {
        if (m_bEnabled)
        {
            // With no extra data, a fresh dictionary is used so the scene key can always be added.
            // An extra-data field named scene would make Add throw.
            var oDic = objectToDictionary(oExtraData) ?? new Dictionary<string, object>();
            oDic.Add("scene", SceneManager.GetActiveScene().name);
            UnityEngine.Analytics.AnalyticsEvent.Custom(name, oDic);
        }
    }

    // https://stackoverflow.com/questions/2636057/convert-c-sharp-object-to-dictionarystring-string-using-reflection
    static IDictionary<string, object> objectToDictionary(object obj)
    {
        // Reads public instance and static fields only; properties are not included. Null input
        // yields null, which the scene start and end events pass straight through.
        if (obj != null)
        {
            Type type = obj.GetType();
            var dic = new Dictionary<string, object>();

            var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);

            foreach (FieldInfo field in fields)
            {
                dic.Add(field.Name, field.GetValue(obj));
            }

            return dic;
        }
        return null;
    }
}
