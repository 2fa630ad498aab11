/// <summary>
/// Marks a view whose card layout changes when cards are dragged and dropped.
/// </summary>
public interface IHasChanged
{
}
