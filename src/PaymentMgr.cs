using System;

/// <summary>
/// Purchases. Each purchase flow gets a transaction id that groups its funnel records.
/// </summary>
public partial class PaymentMgr
{
	static PaymentMgr s_inst;

	public static PaymentMgr inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new PaymentMgr();
			return s_inst;
		}
	}

	string m_curTransactionId = string.Empty;

	/// <summary>
	/// Starts a new purchase flow and gives its transaction id.
	/// </summary>
	public string GenerateTransactionId()
	{
		m_curTransactionId = Guid.NewGuid().ToString("N");
		return m_curTransactionId;
	}

	public string GetCurTransactionId()
	{
		return m_curTransactionId;
	}
}
