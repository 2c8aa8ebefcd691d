using Xunit;

/// <summary>
/// The downloader inflates every served .unity3d with ZLibUtil and checks the MD5 of the result.
/// </summary>
public class ZLibUtilTests
{
	[Fact]
	public void CompressedBytesInflateBackToTheSame()
	{
		byte[] original = System.Text.Encoding.UTF8.GetBytes("UI_GrpUpdate bundle bytes, repeated repeated repeated");
		byte[] data = (byte[])original.Clone();
		ZLibUtil.Compress(ref data);
		Assert.NotEqual(original, data);
		ZLibUtil.DeCompress(ref data);
		Assert.Equal(original, data);
	}

	[Fact]
	public void BytesThatAreNotZlibInflateToNull()
	{
		byte[] data = { 1, 2, 3, 4, 5 };
		ZLibUtil.DeCompress(ref data);
		Assert.Null(data);
	}
}
