namespace Lanretor.Touch
{
	/// <summary>
	/// The object being dragged: told when a drag starts and how it ended. didDrop is true when a
	/// drop area took the object.
	/// </summary>
	public interface IDraggable
	{
		void DidBeginDrag(Draggable draggable);
		void DidEndDrag(Draggable draggable, bool didDrop);
	}
}
