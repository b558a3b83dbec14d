/// <summary>
/// Lets a caller snapshot state with CreateMemento and restore it later through SetMemento.
/// </summary>
public interface MementoOriginator
{
    void SetMemento(Memento memento);
    Memento CreateMemento();
}
