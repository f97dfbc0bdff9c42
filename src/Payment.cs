/// <summary>
/// Declares only a PaymentStatus enum numbered from 1, and no fields.
/// </summary>
public class Payment
{
	public enum PaymentStatus
	{
		initiated = 1,
		completed,
		failed
	}

	public Payment()
	{
	}
}
