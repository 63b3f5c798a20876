/// <summary>
/// Contract reporting progress as a float and a pending amount as a double.
/// </summary>
public interface IProgressInterface
{
	float GetProgress();
	double Pending();
}
