// Stand-in for Amazon GameCircle's AGSSubmitScoreResponse: the answer to a score submission, an
// error text when it failed.
public class AGSSubmitScoreResponse
{
	public string error;

	public bool IsError()
	{
		return !string.IsNullOrEmpty(error);
	}
}
