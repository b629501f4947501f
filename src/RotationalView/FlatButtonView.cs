namespace RotationalView
{
	/// <summary>
	/// A flat button that also carries a page number, or (star view) an animation and a frame.
	/// </summary>
	internal class FlatButtonView : FlatButton
    {
        public int page { get; set; } 
        public int animation { get; set; }
        public int frame { get; set; }
    }
}
