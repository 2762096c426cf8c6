/*
 * Pairs a round step type with the callback to run for that step.
 */
using UnityEngine;
using System;

namespace HOT.Battle
{
    public class RoundStep
    {
        public RoundStepType type;
        public Action action;

        public RoundStep(RoundStepType rst, Action a) {
            type = rst;
            action = a;
        }
    }
}
