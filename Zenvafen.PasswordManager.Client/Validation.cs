/*
 * Defines a public enum with three named values, numbered 0, 1 and 2 by their order.
 */
namespace Zenvafen.PasswordManager.Client
{
    public enum Validation { None, Resealing, Full }
}
