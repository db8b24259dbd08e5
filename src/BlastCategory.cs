/*
 * Tags a UI button with the super blast element it toggles.
 */
using UnityEngine;

public class BlastCategory : MonoBehaviour
{
	public eSuperBlastElement m_SuperBlastElement;
}
