namespace Mobile.Core.Services.Media
{
	/// <summary>
	/// Camera device
	/// </summary>
	public enum CameraDevice
	{
		/// <summary>
		/// Rear camera
		/// </summary>
		Rear,
		/// <summary>
		/// Front camera
		/// </summary>
		Front
	}
}
