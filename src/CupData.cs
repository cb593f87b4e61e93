/*
 * Models the contents of one cup: its size, the fills, add-ons and runes put into it, and running
 * totals of price, patience and discard cost. The Add methods append an item and fold its values
 * into those totals, so the totals match the lists only when items go through them; Empty clears
 * lists and totals together. The CanAdd overloads gate add-ons (drink placement, one per type) and
 * runes (at most one). Equals compares two cups by size and contents, and Clone puts the same
 * items into new lists.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CupData 
{
	//the size of the cup
	public CupSize cupSize;
	public int fillLevel;

	//Which fills are in it?
	public List<Fill> fills;
	public List<AddOnData> addOns;
	public List<RuneData> runes;

	public float price;
	public float patience;
	public float discardCost;

	/// <summary>
	/// Lists start empty and totals at zero; fillLevel keeps its default of 0.
	/// </summary>
	public CupData( CupSize size )
	{
		this.cupSize = size;

		fills = new List<Fill>();
		addOns = new List<AddOnData>();
		runes = new List<RuneData>();

		price = 0f;
		patience = 0f;
		discardCost = 0f;
	}

	public void AddFill( Fill fill )
	{
		fills.Add( fill );
		this.price += fill.fillPrice;
		this.patience += fill.patienceRefill;
		this.discardCost += fill.discardCost;
	}

	public void AddAddOn( AddOnData data )
	{
		addOns.Add ( data );
		this.price += data.price;
		this.patience += data.patienceRefill;
		discardCost += data.discardCost;
	}

	public void AddRune( RuneData data )
	{
		runes.Add(data);
		// Runes add to price and patience but not to discard cost.
		price += data.Price;
		patience += data.Patience;
	}

	public bool CanAdd ( AddOnData data )
	{
		// Add-ons placed anywhere other than on the drink are rejected before the type check.
		if ( data.placement != AddOnPlacement.Drink )
		{
			return false;
		}

		//only one add-on of each type
		foreach ( AddOnData add in addOns )
		{
			if ( add.type == data.type )
			{
				return false;
			}
		}

		return true;
	}

	public bool CanAdd( RuneData newRune )
	{
		//only one rune
		if ( runes.Count > 0 )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Is the cup cleanable.
	/// It's cleanable if it has fills, add-ons or runes in it
	/// </summary>
	/// <returns>
	/// <c>true</c>, if cleanable was ised, <c>false</c> otherwise.
	/// </returns>
	public bool IsCleanable()
	{
		return fills.Count > 0 || addOns.Count > 0 || runes.Count > 0;
	}

	public void Empty()
	{
		this.fills.Clear();
		this.addOns.Clear();
		this.runes.Clear();
		this.price = 0f;
		this.patience = 0f;
		this.discardCost = 0f;
	}

	public bool Equals( CupData other )
	{
		if ( cupSize == other.cupSize
		    && fills.Count == other.fills.Count
		    && addOns.Count == other.addOns.Count
		    && runes.Count == other.runes.Count )
		{
			int matchCount = 0;
			int matchAddOnCount = 0;
			int matchRuneCount = 0;
			int large = fills.Count;
			for ( int i = 0; i < large; ++i )
			{
				// Fills are compared position by position, so the same fills in another order do
				// not match.
				if ( fills[i] == other.fills[i] )
				{
					matchCount++;
				}
			}

			// Add-ons and runes are matched by index in any order; each one counts once, at its
			// first match in the other cup.
			foreach ( AddOnData data in addOns )
			{
				foreach( AddOnData otherData in other.addOns )
				{
					if ( data.index == otherData.index )
					{
						matchAddOnCount += 1;
						break;
					}
				}
			}

			for( int i = 0; i < runes.Count; ++i)
			{
				for( int j = 0; j < runes.Count; ++j)
				{
					if(runes[i].Index == other.runes[j].Index)
					{
						matchRuneCount += 1;
						break;
					}
				}
			}

			if ( matchCount == fills.Count
			    && matchAddOnCount == addOns.Count
			    && matchRuneCount == runes.Count)
			{
				return true;
			}
		}

		return false;
	}

	public CupData Clone()
	{
		// The object initializer replaces the constructor's empty lists with copies; the copied
		// lists hold the same item references as this cup.
		return new CupData( cupSize ) 
		{
			cupSize = this.cupSize,
			fillLevel = this.fillLevel,
			fills = new List<Fill>( this.fills ),
			addOns = new List<AddOnData>( this.addOns ),
			runes = new List<RuneData>( this.runes ),
			price = this.price,
			patience = this.patience,
			discardCost = this.discardCost
		};
	}


}
