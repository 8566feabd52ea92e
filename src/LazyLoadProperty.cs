/// <summary>
/// Pairs a value with an isInited flag that callers must set themselves.
/// </summary>
public class LazyLoadProperty<T>
{
	public T value;
	public bool isInited;
}
