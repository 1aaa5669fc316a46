/// <summary>
/// A booster display that refreshes its shown count on request.
/// </summary>
public interface IBooster
{
	void UpdateInfo();
}
