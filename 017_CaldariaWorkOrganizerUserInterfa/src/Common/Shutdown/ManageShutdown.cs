/*
 * Holds the inputs for deciding whether an idle shutdown may go ahead: caller-supplied constraint
 * checks, delay counters, and two pairs of queues with cursor positions and key-press flags. One
 * pair covers a short sampling window and the other a minute window. The queues are filled
 * elsewhere. The properties here read them, and the cursor checks also remove the oldest sample on
 * each read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Shutdown
{
    internal class ManageShutdown : BaseClass, IManageShutdown
    {
        private int? _delayShutdownTime;
        private int _currentDelayShutdownTime = 0;

        public List<Func<bool>> Constraints { get; set; } = new List<Func<bool>>();

        public Queue<Point> CursorPositionQueue { get; set; } = new Queue<Point>();
        public Queue<bool> KeyPressedOnKeyboardQueue { get; set; } = new Queue<bool>();

        public Queue<Point> CursorPositionQueueMinuteInterval { get; set; } = new Queue<Point>();
        public Queue<bool> KeyPressedOnKeyboardQueueMinuteInterval { get; set; } = new Queue<bool>();

        /// <summary>
        /// Evaluates the constraints in order and stops at the first false, so later checks are not
        /// called; an empty list counts as fulfilled.
        /// </summary>
        public bool AreConstraintsFulfilled
        {
            get
            {
                foreach (Func<bool> c in Constraints)
                {
                    if (!c())
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        public int CurrentDelayShutdownTime
        {
            get => _currentDelayShutdownTime;
            set
            {
                if (_currentDelayShutdownTime == value)
                {
                    return;
                }

                _currentDelayShutdownTime = value;
            }
        }
        public int? DelayShutdownTime
        {
            get => _delayShutdownTime;
            set
            {
                if (_delayShutdownTime == value)
                {
                    return;
                }

                _delayShutdownTime = value;
            }
        }
        /// <summary>
        /// Reading this property changes the queue: with two or more samples, the oldest is
        /// dequeued and compared to each remaining one. For example, [(5,5),(5,5),(6,5)] drops the
        /// first (5,5) and returns false because of (6,5). With one or no sample, the live cursor
        /// position is compared instead, and an empty queue yields true.
        /// </summary>
        public bool CursorPositionDidNotChanged
        {
            get
            {
                Point point;

                if (CursorPositionQueue.Count > 1)
                {
                    point = CursorPositionQueue.Dequeue();
                }
                else
                {
                    point = Cursor.Position;
                }
                foreach (Point p in CursorPositionQueue)
                {
                    if (point.X != p.X || point.Y != p.Y)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        /// <summary>
        /// True if any queued flag is true; an empty queue gives false, and the queue is left
        /// unchanged.
        /// </summary>
        public bool KeyWasPressedOnKeyboard
        {
            get
            {
                foreach (bool b in KeyPressedOnKeyboardQueue)
                {
                    if (b)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// Same rule and dequeue side effect as CursorPositionDidNotChanged, applied to the
        /// minute-interval queue.
        /// </summary>
        public bool CursorPositionDidNotChangedMinuteInterval
        {
            get
            {
                Point point;

                if (CursorPositionQueueMinuteInterval.Count > 1)
                {
                    point = CursorPositionQueueMinuteInterval.Dequeue();
                }
                else
                {
                    point = Cursor.Position;
                }
                foreach (Point p in CursorPositionQueueMinuteInterval)
                {
                    if (point.X != p.X || point.Y != p.Y)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        public bool KeyWasPressedOnKeyboardMinuteInterval
        {
            get
            {
                foreach (bool b in KeyPressedOnKeyboardQueueMinuteInterval)
                {
                    if (b)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public ManageShutdown()
        {
        }
    }
}
