/*
 * Defines two parallel enums with the same five members.
 */
namespace MeldeLia.Tools.Developer.Components
{
    public enum TSqlTypes { update, insert, delete, get, list };
    public enum StoredProcedureTypes { update, insert, delete, get, list };
}
