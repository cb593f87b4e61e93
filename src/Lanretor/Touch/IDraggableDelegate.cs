namespace Lanretor.Touch
{
	/// <summary>
	/// Whoever handed the draggable out (a spawner): told after the drag has ended whether a drop
	/// area took it.
	/// </summary>
	public interface IDraggableDelegate
	{
		void DidDrop(Draggable draggable);
		void DidFailDrop(Draggable draggable);
	}
}
