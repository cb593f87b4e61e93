/*
 * Describes a customer type: patience limit, tip and satisfaction tables, drink preference,
 * payment bonus and particle effect. CustomerBlueprint builds a CustomerData from its own fields,
 * and CustomerSkin compares skins by both of its keys.
 */
using System;
using Lanretor.AssetLocation;
using UnityEngine;

[Serializable]
public class CustomerData
{
	public string key;
	//the key for the art
	public string levelKey;
	public float maxPatience;
	//the tip values
	public UpgradeString tipValues;
	// how patience affects your satisfaction 
	public UpgradeString satisfactionRating;
	//drink preference bonus to payment
	public PreferenceString drinkPreference;
	public CustomerVoices voiceSet;
	public CustomerKey customerKey;
	public PaymentBonus paymentBonus;
	public GuestRarity customerRarity;
	public CustomerParticle customerParticle;

	/// <summary>
	/// eg. patience = 0.75f, 4 .5f, 3 .25f 
	/// patience 0 to 1, 
	/// </summary>
	/// <returns>The satisfaction rating for patience.</returns>
	/// <param name="patience">Patience.</param>
	public int SatisfactionRatingForPatience( float patience )
	{
		// Patience is scaled to a fraction of maxPatience before the table lookup.
		float ratio = patience / maxPatience; //this probably isn't accurate;
		int index = satisfactionRating.Count - 1;

		// Walks down from the highest level and stops at the first level whose threshold is below
		// the ratio, or at level 0. Example: thresholds {0, .25, .5, .75} and ratio 0.6 step from
		// 3 (0.6 <= .75) to 2 and stop there, since 0.6 > .5.
		while ( index > 0 && ratio <= satisfactionRating.GetFloatForLevel( index ) )
		{
			index--;
		}

		return index;
	}
}

[Serializable]
public class CustomerBlueprint
{
	public string key;
	public string levelKey;
	public float maxPatience;
	public UpgradeString tipValues;
	public UpgradeString satisfactionRating;
	public PreferenceString drinkPreference;
	public PaymentBonus bonus;
	public CustomerSkin[] skinKeys;
	public CustomerParticle customerParticle;

	public CustomerData CustomerData()
	{
		// voiceSet, customerKey and customerRarity are not set here and keep their defaults, and
		// skinKeys are not carried over.
		return new CustomerData() {
			key = this.key,
			levelKey = this.levelKey,
			maxPatience = this.maxPatience,
			tipValues = this.tipValues,
			paymentBonus = bonus,
			satisfactionRating = this.satisfactionRating,
			drinkPreference = this.drinkPreference,
			customerParticle = this.customerParticle
		};
	}
}

public class CustomerSpriteData
{
	public string skin;
	public AssetLocation location;
	public string key;
}

[Serializable]
public class CustomerSkin
{
	public string presetKey;
	public string skinKey;

	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;

		CustomerSkin p = obj as CustomerSkin;
		if (p == null)
			return false;

		// Two skins are equal only when both presetKey and skinKey match by string equality.
		return this.presetKey == p.presetKey && this.skinKey == p.skinKey;
	}

	public bool Equals(CustomerSkin p)
	{
		if (p == null)
			return false;

		return this.presetKey == p.presetKey && (this.skinKey == p.skinKey);
	}
}

[Serializable]
public class CustomerParticle
{
	public GameObject particlePrefab;
	public string attachToPart;
}
