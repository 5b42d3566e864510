/// <summary>
/// Stands in for IceBucketView.cs until that file builds (it needs the blocker views, the bucket's
/// adapter and SMBIceBucket); delete this file when IceBucketView.cs comes into the build.
/// </summary>
public partial class IceBucketView
{
	public int charges;

	public void Charge()
	{
		charges++;
	}

	public void Reset()
	{
		charges = 0;
	}
}
