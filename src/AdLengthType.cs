/// <summary>
/// Two-value enum of lengths, with Short as 0 and Long as 1.
/// </summary>
public enum AdLengthType {

	Short,
	Long
}
