/*
 * Whether a journal device event is an attach or a detach.
 */
namespace JalviVan.Application.Models.Journal;

public enum DeviceEventKind
{
    Attach,
    Detach,
}
