/*
 * Buffers background-task requests in the order they arrive and acts on them only when
 * SubmitAddedTasks runs. At that point each request is handed to aggregation if an aggregation id
 * is set and the aggregation state supports its event type. Otherwise it starts as a monitored
 * background task. The overloads differ in whether a hash id, a start time or a generated event id
 * is recorded.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.BackgroundTasks;
using Dalvovia.RalreRa.Business.BackgroundTasks.Helpers;
using Dalvovia.RalreRa.Plugins.SDK;
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Business;

namespace Dalvovia.RalreRa.Business.Plugins
{
  public class EventQueue : IEventQueue
  {
    /// <summary>
    /// Holds requests in arrival order until SubmitAddedTasks drains it.
    /// </summary>
    private readonly Queue<EventInfo> _queue = new Queue<EventInfo>();

    private class EventInfo
    {
      public string EventType;
      public string Description;
      public string EventData;
      public string HashId;
      public string EventId;
      public DateTime? StartAfter;
    }

    public void AddBackgroundTask(string eventType, string description, string eventData)
    {
      // Short form: records an empty hash id and no start time.
      AddBackgroundTask(eventType, description, eventData, string.Empty);
    }

    public void AddBackgroundTask(string eventType, string description, string eventData, string hashId)
    {
      _queue.Enqueue(new EventInfo
      {
        EventType = eventType,
        Description = description,
        EventData = eventData,
        HashId = hashId,
        EventId = string.Empty
      });
    }

    public void AddBackgroundTask(string eventType, string description, string eventData, string hashId, DateTime startAfter)
    {
      _queue.Enqueue(new EventInfo
      {
        EventType = eventType,
        Description = description,
        EventData = eventData,
        HashId = hashId,
        EventId = string.Empty,
        StartAfter = startAfter
      });
    }

    /// <summary>
    /// The event id is generated at once and returned, so the caller knows it before submission.
    /// Overloads without the out parameter store an empty id.
    /// </summary>
    public void AddBackgroundTask(string eventType, string description, string eventData, string hashId, out string eventId)
    {
      eventId = EventIdGenerator.Generate(eventType);

      _queue.Enqueue(new EventInfo
      {
        EventType = eventType,
        Description = description,
        EventData = eventData,
        HashId = hashId,
        EventId = eventId
      });
    }

    public void AddBackgroundTask(string eventType, string description, string eventData, string hashId, DateTime startAfter, out string eventId)
    {
      eventId = EventIdGenerator.Generate(eventType);

      _queue.Enqueue(new EventInfo
      {
        EventType = eventType,
        Description = description,
        EventData = eventData,
        HashId = hashId,
        EventId = eventId,
        StartAfter = startAfter
      });
    }

    public void SubmitAddedTasks()
    {
      // Each item is dequeued before it is processed, so an exception drops that item and leaves
      // later ones queued for another call.
      while (_queue.Count > 0)
      {
        EventInfo eventInfo = _queue.Dequeue();
        bool isAggregationSupported = false;
        // Aggregation is consulted only when an aggregation id is set; otherwise every event
        // starts as its own background task.
        if (AggregationIdHelper.IsSet())
        {
          isAggregationSupported = AggregationStateHelper.Get().SupportsAggregation(eventInfo.EventType);
        }
        if (isAggregationSupported)
        {
          AggregationHelper.AddAggregation(eventInfo.EventType, eventInfo.EventData);
        }
        else
        {
          StartBackgroundTask(eventInfo);
        }
      }
    }

    private void StartBackgroundTask(EventInfo eventInfo)
    {
      IshLovValue eventType = LOVValueParser.ParseEventType("EventType", eventInfo.EventType);
      string eventId = eventInfo.EventId;
      EventMonitor eventMonitor = new EventMonitor();
      // The monitor event is started first because the number it returns is passed by reference
      // into the background task.
      long eventMonitorCurrentEventId = eventMonitor.StartEvent(eventInfo.EventType, eventInfo.Description, 0L, 1, ref eventId);
      BackgroundTask backgroundTask = new BackgroundTask();
      backgroundTask.CreateBackgroundTask(eventType, eventInfo.EventData, ref eventMonitorCurrentEventId, eventInfo.HashId, eventInfo.StartAfter);
    }
  }
}
