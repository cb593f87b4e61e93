/// <summary>
/// Two comparator values, And (0) and Or (1), in listed order.
/// </summary>
public enum ComparatorType {
	And,
	Or
}
