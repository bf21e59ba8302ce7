/*
 * Numbers element kinds. Input elements take 0 to 15, output elements start at 128 and run to 169
 * with 139 unused, and Unknown is -1, outside both ranges.
 */
using System;

namespace Pritatro.Brivenex.TboxCommon
{
    /////////////////////////////////////////////////////////////////////////
    // enum ElementType
    [Serializable]
    public enum ElementType
    {
        Unknown = -1,

        // input elements
        NormallyOpen = 0,
        NormallyClose,
        Equal,
        Less,
        NotEqual,
        Greater,
        DiffUp,
        DiffDown,
        OpenBranch,
        ImmediateOpenBranch,
        PushBranch,
        ReturnFromBranch,
        CloseBranch,
        ImmediateCloseBranch,
        PullBranch,
        DummyInput,

        // output elements
        OpenRelay = 128,
        CloseRelay,
        LatchRelay,
        UnlatchRelay,
        TimerOn,
        TimerOff,
        RetentiveTimer,
        CounterUp,
        CounterDown,
        Reset,
        Comment,
        /// <summary>
        /// Plus is pinned at 140, so a member inserted above it leaves Plus unchanged; a member
        /// inserted among the implicit values after it shifts every later value.
        /// </summary>
        Plus = 140,
        And,
        Or,
        Sub,
        Xor,
        Mul,
        Div,
        CallFunction,
        Scan,
        Move,
        ConvertToBCD,
        ConvertToBIN,
        Jump,
        JSP,
        Return,
        EndOfRung,
        LSR,
        LSL,
        ASR,
        ASL,
        ROR,
        ROL,
        MoveHigh,
        RunProcess,
        Calc,
        CopyMemory,
        CallCFunction,
        StartProcess,
        TriggerEnable,
        TriggerDisable
    }
}
