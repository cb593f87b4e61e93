/// <summary>
/// Five comparison kinds, from Equal (0) to LessThanEqual (4), in listed order.
/// </summary>
public enum ConditionPairType {
	Equal,
	Greater,
	GreaterThanEqual,
	Less,
	LessThanEqual
}
