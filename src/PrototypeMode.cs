/*
 * Gameplay mode that inherits MatchMode's behavior unchanged.
 */
using AnzuUnity.Core;
using UnityEngine;
using QualityLUDIC;

public class PrototypeMode : MatchMode {

}
