/// <summary>
/// A tutorial that configures itself and then shows.
/// </summary>
public interface ITutorial
{
	void SetConfig();
	void Show();
}
