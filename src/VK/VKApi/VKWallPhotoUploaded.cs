namespace VK.VKApi
{
	/// <summary>
	/// Filled from the JSON reply of the photo upload. The field names must match the JSON keys.
	/// </summary>
	public class VKWallPhotoUploaded
	{
		public int mid;				// -- id пользователя	
		public int gid;				// -- id группы
		public int server;
		public string photo;
		public string hash;
	}
}
