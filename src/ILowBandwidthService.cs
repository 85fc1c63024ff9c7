/// <summary>
/// Declares send and get actions, with flags saying whether each of them, or precision mode, is
/// currently possible.
/// </summary>
public interface ILowBandwidthService
{
	void Send();
	void Get();
	bool CanSend { get; }
	bool CanGet { get; }
	bool CanEnterPrecisionMode { get; }
}
