namespace VelsaNex.Data.Interfaces;

/// <summary>
/// Defines the contract for the security service the persistence handler may hold.
/// </summary>
public interface ISecurityService
{
}
