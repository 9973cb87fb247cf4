/// <summary>
/// Three mutable public fields set together; StaticData keeps the running technology delivery in
/// one.
/// </summary>
public class ValueTriple<TKey, TValue, TSecondValue>
{
	public TKey Key;
	public TValue Value;
	public TSecondValue SecondValue;

	public ValueTriple(TKey key, TValue value, TSecondValue secondValue)
	{
		Key = key;
		Value = value;
		SecondValue = secondValue;
	}
}
