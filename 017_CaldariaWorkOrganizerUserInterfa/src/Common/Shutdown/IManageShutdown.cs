/*
 * Declares the state behind a delayed shutdown: a list of boolean checks with one combined result,
 * the current delay and an optional configured delay. It also holds queues of cursor positions and
 * key-press flags in two sets, one marked as the minute interval, each paired with a read-only
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Shutdown
{
    public interface IManageShutdown
    {
        List<Func<bool>> Constraints { get; set; }
        bool AreConstraintsFulfilled { get; }
        int CurrentDelayShutdownTime { get; set; }
        int? DelayShutdownTime { get; set; }
        Queue<Point> CursorPositionQueue { get; set; }
        bool CursorPositionDidNotChanged { get; }
        Queue<bool> KeyPressedOnKeyboardQueue { get; set; }
        bool KeyWasPressedOnKeyboard { get; }
        Queue<Point> CursorPositionQueueMinuteInterval { get; set; }
        bool CursorPositionDidNotChangedMinuteInterval { get; }
        Queue<bool> KeyPressedOnKeyboardQueueMinuteInterval { get; set; }
        bool KeyWasPressedOnKeyboardMinuteInterval { get; }
    }
}
