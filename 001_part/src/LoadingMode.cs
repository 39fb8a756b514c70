/// <summary>
/// Whether loading happens locally or over the network.
/// </summary>
public enum LoadingMode
{
	Local,
	Network
}
