/*
 * Holds one rune's values for play: the key, index, sprite, price and patience can only be read
 * after construction, while the effect and audio fields stay open to assignment.
 */
using UnityEngine;

public class RuneData
{
	string _key;
	int _index;
	Sprite _sprite;
	float _price;
	float _patience;
	public GameObject spriteEffect;
	public GameObject effectPrefab;

	public AudioClip dragAudio;
	public AudioClip dropAudio;
	
	public RuneData(string key, int index, Sprite sprite, float price, float patience)
	{
		_index = index;
		_key = key;
		_sprite = sprite;
		_price = price;
		_patience = patience;
	}
	
	public string Key { get { return _key; } }
	public int Index { get { return _index; } }
	public Sprite Sprite { get { return _sprite; } }
	public float Price { get { return _price; } }
	public float Patience { get { return _patience; } }
}
