/// <summary>
/// An int kept in a struct (stage, ball counts): converts to and from int, prints as the number.
/// </summary>
public struct D_Int32
{
	int m_value;

	public D_Int32(int _value)
	{
		m_value = _value;
	}

	public static implicit operator int(D_Int32 _v)
	{
		return _v.m_value;
	}

	public static implicit operator D_Int32(int _v)
	{
		return new D_Int32(_v);
	}

	public override string ToString()
	{
		return m_value.ToString();
	}
}
