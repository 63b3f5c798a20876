/// <summary>
/// Contract for anything that maps one float input to one float output.
/// </summary>
public interface Function {
	float Evaluate(float pX);
}
