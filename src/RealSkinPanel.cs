/*
 * A Panel subtype that adds no members; all its behavior comes from Panel.
 */
using UnityEngine;
using HyperCasual.Effectors;
using Dralavel;
using UnityEngine.UI;

public class RealSkinPanel : Panel
{

}
