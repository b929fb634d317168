/*
 * Caches sprites loaded from a Resources path, grouped under an atlas name and keyed by each
 * sprite's own name. Load fills a group, IsLoaded and Remove manage groups, and GetSprite reads
 * from them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasContainer : MonoBehaviour 
{
	Dictionary<string, Dictionary<string, Sprite>> m_Atlases;

	void Awake()
	{
		m_Atlases = new Dictionary<string, Dictionary<string, Sprite>>();
	}

	public bool IsLoaded(string atlasName)
	{
		return m_Atlases.ContainsKey(atlasName);
	}

	public void Load(string atlasSpritePath, bool isForceLoad = false)
	{
		Load(atlasSpritePath, atlasSpritePath, isForceLoad);
	}
	/// <summary>
	/// Without force, an existing atlas name is left as it is; with force, it is dropped and
	/// rebuilt from the path.
	/// </summary>
	public void Load(string atlasName, string atlasSpritePath, bool isForceLoad = false)
	{
		if(isForceLoad)
		{
			if(IsLoaded(atlasName))
			{
				Remove(atlasName);
			}
		}
		else
		{
			if(IsLoaded(atlasName))
			{
				return;
			}
		}

		m_Atlases[atlasName] = new Dictionary<string, Sprite>();
		Sprite[] spriteArray = Resources.LoadAll<Sprite>(atlasSpritePath);
		for(int i = 0; i < spriteArray.Length; i++)
		{
			// A later sprite with the same name replaces an earlier one.
			m_Atlases[atlasName][spriteArray[i].name] = spriteArray[i];
		}
	}
	public void Remove(string atlasName)
	{
		m_Atlases.Remove(atlasName);
	}

	public Sprite GetSprite(string atlasName, string spriteName)
	{
		// Dictionary indexing throws KeyNotFoundException if either name is missing.
		return m_Atlases[atlasName][spriteName];
	}
}
