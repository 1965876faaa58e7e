/*
 * Holds the array of points that make up one tree, assigned in the inspector.
 */
using UnityEngine;

public class GeniusTree : MonoBehaviour {

	public GeniusPoint[] allGenius;
}
