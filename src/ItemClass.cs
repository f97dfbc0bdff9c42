/// <summary>
/// Three item classes; by declaration order they have the values 0, 1 and 2.
/// </summary>
public enum ItemClass {
	A,
	B,
	C
}
