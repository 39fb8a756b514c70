/// <summary>
/// Kinds of destructible object, with Undefined as the default value.
/// </summary>
public enum DestructibleType
{
	Undefined,
	Controller,
	Lifeline,
	Emplacement
}
