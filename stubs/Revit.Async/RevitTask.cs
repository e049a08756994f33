// Replacement for Revit.Async, which is not served: runs actions in Revit's API context through an
// external event, and hands back a Task for each.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Autodesk.Revit.UI;

namespace Revit.Async;

public static class RevitTask
{
    private static readonly ActionHandler _handler = new();
    private static ExternalEvent _externalEvent;

    /// <summary>
    /// Must run in Revit's API context, as OnStartup does.
    /// </summary>
    public static void Initialize(UIControlledApplication application)
    {
        _externalEvent = ExternalEvent.Create(_handler);
    }

    /// <summary>
    /// The Task completes once the action has run, faulted with its exception when it throws.
    /// </summary>
    public static Task RunAsync(Action<UIApplication> action)
    {
        var completion = new TaskCompletionSource<object>();
        _handler.Actions.Enqueue(app =>
        {
            try
            {
                action(app);
                completion.SetResult(null);
            }
            catch (Exception e)
            {
                completion.SetException(e);
            }
        });
        _externalEvent.Raise();
        return completion.Task;
    }

    private class ActionHandler : IExternalEventHandler
    {
        public ConcurrentQueue<Action<UIApplication>> Actions { get; } = new();

        public void Execute(UIApplication app)
        {
            while (Actions.TryDequeue(out var action)) action(app);
        }
    }
}
