/*
 * Queues a pause: ResumeIn becomes Frames + 1, and CheckForResume advances later.
 */
namespace CalveVan.Scripting
{
	public struct Wait : IDirection
	{
		public int Frames;
		public Wait(int frames)
		{
			Frames = frames;
			Script.Add(this);
		}
		public void Perform()
		{
			Script.ResumeIn = Frames + 1;
		}
	}
}
