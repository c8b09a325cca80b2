/// <summary>
/// A test that a state machine transition waits on.
/// </summary>
public interface ArCondition {
	bool Test();
}
