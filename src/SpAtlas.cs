/*
 * Stores one sprite atlas as an asset. It holds layout flags, dimensions, default trim and padding
 * for sources, the source list, the atlas texture and the resulting sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpAtlas : ScriptableObject
{
	public bool                  AutoUpdate     = false;
	public bool                  Dirty          = true;
	public bool                  ForceSquare    = false;
	public string                Identifier;
	public int                   Width          = 0;
	public int                   Height         = 0;

	public bool                  DefaultTrim    = true;
	public int                   DefaultPadSize = 1;
	public SpPadStyle            DefaultPadStyle;

	public Texture2D             Texture        = null;
	public List<SpSource>        Sources        = new List<SpSource>();
	public List<Sprite> Sprites        = new List<Sprite>();
}
