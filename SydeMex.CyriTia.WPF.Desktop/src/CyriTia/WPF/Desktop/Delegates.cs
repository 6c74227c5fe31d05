/*
 * Declares seven event delegate signatures, each taking the object that raises the event and an
 * argument object of its own type; all return void, so handlers can only report back through that
 * argument object.
 */
namespace SydeMex.CyriTia.WPF.Desktop
{
    public delegate void TAfterReadDatabaseEvent(object Sender, TAfterReadDatabaseArgs Args);

    public delegate void TAfterReadFactTableEvent(object Sender, TAfterReadFactTableArgs Args);

    public delegate void TAggregateEvent(object Sender, TAggregateArgs Args);

    public delegate void TBeforeReadFactTableEvent(object Sender, TBeforeReadFactTableArgs Args);

    public delegate void TCalculateFieldEvent(object Sender, TCalculateFieldArgs e);

    public delegate void TDefineIndexEvent(object Sender, TDefineIndexArgs e);

    public delegate void TOnReadFactTableEvent(object Sender, TOnReadFactTableArgs Args);
}
