/// <summary>
/// Abstract base for a saved state that each subclass puts back through Restore.
/// </summary>
public abstract class Memento
{
	public abstract void Restore ();
}
