using System.Collections;

// set up something that we can use for everything else
public class DataTable
{
	/// <summary>
	/// Values are stored boxed, so a key must be read with the same type it was set with. For
	/// example, an int read as a float throws InvalidCastException.
	/// </summary>
	private Hashtable table;

	public DataTable()
	{
		table = new Hashtable();
	}

	/// <summary>
	/// A missing key reads as 0, so Add on a new key starts from zero.
	/// </summary>
	public float FloatForKey( string key )
	{
		if ( table.ContainsKey( key ) )
		{
			return (float)table[ key ];
		}

		return 0f;
	}

	public void SetFloatForKey( string key, float value )
	{
		table[ key ] = value;
	}

	public void AddFloatForKey( string key, float value ) //use a negative number to subtract
	{ 
		if ( table.ContainsKey( key ) )
		{ 
			value += FloatForKey( key );
		}

		SetFloatForKey( key, value );
	}

	public void SubtractFloatForKey( string key, float value )
	{
		AddFloatForKey( key, -value );
	}

	public int IntForKey( string key )
	{
		if ( table.ContainsKey( key ) )
		{
			return (int)table[ key ];
		}

		return 0;
	}

	public void SetIntForKey( string key, int value )
	{
		table[ key ] = value;
	}
	
	public void AddIntForKey( string key, int value ) //use a negative number to subtract
	{ 
		if ( table.ContainsKey( key ) )
		{ 
			value += IntForKey( key );
		}

		SetIntForKey( key, value );
	}

	public void SubtractIntForKey( string key, int value )
	{
		AddIntForKey( key, -value );
	}
	
	/// <summary>
	/// A missing key gives null.
	/// </summary>
	public string StringForKey( string key )
	{
		if ( table.ContainsKey( key ) )
		{
			return (string)table[ key ];
		}

		return null;
	}
	
	public void SetStringForKey( string key, string value )
	{
		table[ key ] = value;
	}

	public void Clean()
	{ 		
		table.Clear();
	}

	/// <summary>
	/// A copy of every key set so far with its boxed value.
	/// </summary>
	public Hashtable Entries()
	{
		return (Hashtable)table.Clone();
	}
}
