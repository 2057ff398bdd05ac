/// <summary>
/// Holds a three-state status string, starting at "NOINPUT" because the constructor calls Reset.
/// </summary>
public class FlauntInput
{
	public string CheckInput;

	public FlauntInput()
	{
		Reset();
	}
	public void Correct()
	{
		CheckInput = "CORRECT";
	}
	public void Wrong()
	{
		CheckInput = "WRONG";
	}
	public void Reset()
	{
		CheckInput = "NOINPUT";
	}
}
