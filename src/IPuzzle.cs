/// <summary>
/// A puzzle on a PuzzleTerminal's panel. The terminal calls Begin when it opens the panel and
/// closes it again on either event.
/// </summary>
public interface IPuzzle
{
    event System.Action OnCompleted;
    event System.Action OnCancelled;

    void Begin();
}
