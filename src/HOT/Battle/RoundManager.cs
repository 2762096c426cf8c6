/*
 * Drives the turn cycle. Each round is a queue of three steps: ready, red, then blue. StepEnd pops
 * the head and runs the next step's action, so red and blue act in turn and the end of blue starts
 * the next round. The round number lives in the static BattleDefine.Round, shared with other
 * battle code. Handlers report back only by calling StepEnd with their own step type.
 */
using System;
using System.Collections.Generic;

namespace HOT.Battle
{
    public class RoundManager
    {
        public Action OnRedAct;
        public Action OnRedAct_Reinforcements;
        public Action OnBlueAct;
        public Action OnBlueAct_Reinforcements;
        public Action<int> OnSwitchRound;



        /// <summary>
        /// The head is the current step; ready has no action and is popped at once by StartRound.
        /// </summary>
        public List<RoundStep> LstSteps;

        public RoundManager()
        {
            LstSteps = new List<RoundStep>();
        }

        /// <summary>
        /// 销毁回合
        /// </summary>
        public void Destroy()
        {
            // Resets the round counter to 0; attached handlers stay attached.
            BattleDefine.Round = 0;

            LstSteps.Clear();
        }


        public void Start()
        {
            BattleDefine.Round = 1;
            StartRound();
        }

        private void StartRound()
        {
            LogHelper.Log(string.Format("---------第{0}回合开始---------", BattleDefine.Round));

            LstSteps.Clear();

            LstSteps.Add(new RoundStep(RoundStepType.rstReady, null));
            LstSteps.Add(new RoundStep(RoundStepType.rstRed, RedAct));
            LstSteps.Add(new RoundStep(RoundStepType.rstBlue, BlueAct));
            StepEnd(RoundStepType.rstReady);
        }

        public void NextRound()
        {
            BattleDefine.Round++;
            OnSwitchRound?.Invoke(BattleDefine.Round);
            StartRound();
        }

        /// <summary>
        /// A call for any step other than the head is ignored, so a late or repeated StepEnd cannot
        /// skip a step. The next action runs inside this call, so steps without handlers chain
        /// synchronously.
        /// </summary>
        public void StepEnd(RoundStepType rst)
        {
            if (rst == GetCurStep())
            {
                LstSteps.RemoveAt(0);
                if (LstSteps.Count == 0)
                    NextRound();
                else
                    LstSteps[0].action();
            }
        }

        /// <summary>
        /// An empty queue reports rstReady, the same as the ready step.
        /// </summary>
        public RoundStepType GetCurStep()
        {
            if (LstSteps.Count > 0)
            {
                return LstSteps[0].type;
            }
            return RoundStepType.rstReady;
        }


        /// <summary>
        /// With no handler attached, red's step ends straight away so the round does not stall,
        /// unless blue has no handler either: then it waits for StepEnd, since otherwise no step
        /// would ever wait and each round would start inside the last one without end.
        /// </summary>
        public void RedAct()
        {
            if (OnRedAct != null)
            {
                OnRedAct();
            }
            else if (OnBlueAct != null)
            {
                StepEnd(RoundStepType.rstRed);
            }
        }

        /// <summary>
        /// StartRound queues no reinforcement step, and StepEnd ignores a type that is not at the
        /// head, so this call advances nothing unless such a step has been put in LstSteps.
        /// </summary>
        public void RedAct_Reinforcements()
        {
            if (OnRedAct_Reinforcements != null)
            {
                OnRedAct_Reinforcements();
            }
            else
            {
                StepEnd(RoundStepType.rstRed_Reinforcements);
            }
        }

        public void BlueAct()
        {
            if (OnBlueAct != null)
            {
                OnBlueAct();
            }
            else
            {
                StepEnd(RoundStepType.rstBlue);
            }
        }

        public void BlueAct_Reinforcements()
        {
            if (OnBlueAct_Reinforcements != null)
            {
                OnBlueAct_Reinforcements();
            }
            else
            {
                StepEnd(RoundStepType.rstBlue_Reinforcements);
            }
        }
    }
}
