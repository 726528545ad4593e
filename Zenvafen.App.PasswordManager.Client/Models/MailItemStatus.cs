/*
 * Two states a mail item can be in: encrypted or decrypted.
 */
namespace Zenvafen.App.PasswordManager.Client.Models;


public enum MailItemStatus
{
    Encrypted,
    Decrypted
}
