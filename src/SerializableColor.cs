/*
 * Color stored as four public floats so it can be serialized, converting implicitly to and from
 * UnityEngine.Color.
 */
using UnityEngine;

[System.Serializable]
public struct SerializableColor
{
	public float r;
	public float g;
	public float b;
	public float a;
	
	public Color color { 
		get{return new Color(r,g,b,a);}
		set{
			r = value.r;
			g = value.g;
			b = value.b;
			a = value.a;		
		}
	}

    public SerializableColor(Color c)
    {
        r = c.r; g = c.g; b = c.b; a = c.a;
    }

    public SerializableColor(float[] aoComponents)
    {
        // Missing or null components default to 1, so {0.5f} gives (0.5, 1, 1, 1) and null gives
        // opaque white.
        int iCount = aoComponents != null ? aoComponents.Length : 0;
        r = iCount > 0 ? aoComponents[0] : 1.0f;
        g = iCount > 1 ? aoComponents[1] : 1.0f;
        b = iCount > 2 ? aoComponents[2] : 1.0f;
        a = iCount > 3 ? aoComponents[3] : 1.0f;
    }

    /// <summary>
    /// Drops alpha, keeping only r, g and b.
    /// </summary>
    public Vector3 toVector3()
    {
        return new Vector3(r, g, b);
    }

    public static implicit operator Color(SerializableColor instance)
    {
        return instance.color;
    }

	public static implicit operator SerializableColor(Color _color)
	{
        return new SerializableColor(){color = _color};
	}

    /// <summary>
    /// Scales alpha too: (1, 0.5, 0, 1) * 0.5 gives (0.5, 0.25, 0, 0.5).
    /// </summary>
    public static SerializableColor operator *(SerializableColor oColor, float fScale)
    {
        SerializableColor oOutput = new SerializableColor();
        oOutput = oColor;
        oOutput.r *= fScale;
        oOutput.g *= fScale;
        oOutput.b *= fScale;
        oOutput.a *= fScale;
        return oOutput;
    }
}
