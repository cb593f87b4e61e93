namespace Lanretor.Touch
{
	/// <summary>
	/// Decides for a DropArea. DidRemove comes when a draggable that was dropped here is taken by
	/// another area; OnDropAreaSelect and OnDropAreaDeselect frame the time a draggable this area
	/// would take hovers over it.
	/// </summary>
	public interface IDropDelegate
	{
		bool ShouldAllowDrop(Draggable draggable);
		void DidDrop(Draggable draggable);
		void DidRemove(Draggable draggable);
		void OnDropAreaSelect();
		void OnDropAreaDeselect();
	}
}
