/// <summary>
/// OrderData carries an order's type; each subclass sets that type in its constructor and wraps the
/// data and detail for a cup, snack or booster. Destroy only resets the type to None, and the
/// wrapped data stays referenced.
/// </summary>
public class OrderData
{
	protected OrderType type;

	public OrderType Type
	{
		get { return type; }
		set { type = value; }
	}

	public void Destroy()
	{
		type = OrderType.None;
	}
}

public class DrinkOrderData : OrderData
{
	private CupData data;
	private CupDetail cupDetail;

	public DrinkOrderData( CupData data, CupDetail detail )
	{
		// The type is fixed here, though the public Type setter can still change it later.
		this.type = OrderType.Cup;
		this.data = data;
		this.cupDetail = detail;
	}

	public CupData Data
	{
		get{ return data; }
	}

	public CupDetail CupDetail
	{
		get{ return cupDetail; }
	}
}

public class SnackOrderData : OrderData
{
	private SnackDetail detail;
	private SnackData data;

	public SnackOrderData( SnackData data, SnackDetail detail )
	{
		this.type = OrderType.Snack;
		this.data = data;
		this.detail = detail;
	}

	public SnackDetail Detail
	{
		get{ return detail; }
	}

	public SnackData Data
	{
		get{ return data; }
	}
}

public class BoosterOrderData : OrderData
{
	private BoosterDetail detail;
	private BoosterData data;

	public BoosterOrderData( BoosterData data, BoosterDetail detail )
	{
		this.type = OrderType.Booster;
		this.data = data;
		this.detail = detail;
	}

	public BoosterDetail Detail
	{
		get{ return detail; }
	}

	public BoosterData Data
	{
		get{ return data; }
	}
}
