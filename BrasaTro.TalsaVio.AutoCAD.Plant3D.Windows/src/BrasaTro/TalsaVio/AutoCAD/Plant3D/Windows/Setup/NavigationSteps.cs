/*
 * Tracks which setup wizard steps are active and which one is current. The list holds one slot per
 * SetupStep value, and each slot's index is its step's numeric value; an active slot holds its own
 * step and an inactive slot holds None. The constructors pick the first steps and the start index
 * from a setting or a flag. Add, Remove and Finish switch single slots on or off. The Get...Step
 * properties move CurrentStepIndex across active slots and return the step they land on, so every
 * read of them changes state.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup
{
    public class NavigationSteps : CollectionBase
    {
        private int _NewStepIndex;

        /// <summary>
        /// Builds the standard flow: Welcome, unless the DoNotShowWelcomeScreen setting is on, then
        /// Options and Results, with None in every other slot. The start index is Welcome's slot,
        /// or Options' slot when the welcome screen is hidden.
        /// </summary>
        public NavigationSteps()
        {
            for (int a = 0; a < Enum.GetValues(typeof(SetupStep)).Length; a++)
            { 
                if(!Properties.Settings.Default.DoNotShowWelcomeScreen)
                {
                    if ((SetupStep)Enum.GetValues(typeof(SetupStep)).GetValue(a) == SetupStep.Welcome)
                    {
                        this.List.Add(SetupStep.Welcome);
                        CurrentStepIndex = (int)SetupStep.Welcome;
                        // Without continue, the Welcome value would also fall into the else branch
                        // below and add a second None slot, which would shift every later index
                        // off its enum value.
                        continue;
                    }
                }
                
                if((SetupStep)Enum.GetValues(typeof(SetupStep)).GetValue(a) == SetupStep.Options)
                {
                    this.List.Add(SetupStep.Options);
                    if (Properties.Settings.Default.DoNotShowWelcomeScreen)
                    {
                        CurrentStepIndex = (int)SetupStep.Options;
                    }  
                }

                else if((SetupStep)Enum.GetValues(typeof(SetupStep)).GetValue(a) == SetupStep.Results)
                    this.List.Add(SetupStep.Results);

                else
                    this.List.Add(SetupStep.None);
            }
        }

        /// <summary>
        /// Builds a shorter flow with Results, plus SelectProject in evaluation mode only. Outside
        /// evaluation, CurrentStepIndex stays 0, so the first GetNextStep moves to the first active
        /// slot after slot 0.
        /// </summary>
        public NavigationSteps(bool bRegisterOnly, bool bIsEvaluation)
        {
            for (int a = 0; a < Enum.GetValues(typeof(SetupStep)).Length; a++)
            {
                if ((SetupStep)Enum.GetValues(typeof(SetupStep)).GetValue(a) == SetupStep.SelectProject)
                {
                    // When not evaluating, the slot holds None, so every later slot keeps its
                    // enum value as index.
                    if (bIsEvaluation) {
                        this.List.Add(SetupStep.SelectProject);
                        CurrentStepIndex = (int)SetupStep.SelectProject;
                    }
                    else
                        this.List.Add(SetupStep.None);
                }

                else if ((SetupStep)Enum.GetValues(typeof(SetupStep)).GetValue(a) == SetupStep.Results)
                    this.List.Add(SetupStep.Results);

                else
                    this.List.Add(SetupStep.None);
            }
        }

        
        public int NewStepIndex
        {
            get { return this._NewStepIndex; }
            set { this._NewStepIndex = value; }
        }

        private int _CurrentStepIndex;

        public int CurrentStepIndex
        {
            get { return this._CurrentStepIndex; }
            set { this._CurrentStepIndex = value; }
        }

        public bool Finish
        {
            // Reads the slot at Finish's numeric value and is true only when that slot holds
            // Finish; the setter switches the same slot between Finish and None.
            get { return (SetupStep)this.List[(int)SetupStep.Finish] == SetupStep.Finish; }
            set
            {
                if (value)
                    this.List[(int)SetupStep.Finish] = SetupStep.Finish;
                else
                    this.List[(int)SetupStep.Finish] = SetupStep.None;
            }
        }

        /// <summary>
        /// The indexer returns the zero default when the step isn't in the list, so a missing step
        /// gives false. A step whose own value is 0 also gives false.
        /// </summary>
        public bool HasFlag(SetupStep FindSetupStep)
        {
            bool HasFlag = false;

            try
            {
                HasFlag = (int)this[FindSetupStep] != 0;
            }
            catch
            {
                HasFlag = false;
            }

            return HasFlag;
        }
        public SetupStep this[int iIndex]
        {
            get { return (SetupStep)this.List[iIndex]; }
        }
        /// <summary>
        /// Does a linear search over all slots and returns the matching step when it finds one. If
        /// it finds none, it returns the zero default from new SetupStep().
        /// </summary>
        public SetupStep this[SetupStep stpEnum]
        {
            get
            {
                int a = 0;
                SetupStep Step = new SetupStep();

                try
                {
                    for (a = 0; a < Count; a++)
                    {
                        if ((SetupStep)this.List[a] == stpEnum)
                        {
                            Step = (SetupStep)this.List[a];
                            break;
                        }
                    }
                }
                catch
                {
                    Step = SetupStep.None;

                }

                return Step;
            }
        }
        /// <summary>
        /// Activates a step by writing it into the slot at its numeric value, so the list never
        /// grows. An index outside the list throws, and the empty catch ignores it.
        /// </summary>
        public void Add(SetupStep _CurrentStep)
        {
           
            try
            {
                List[(int)_CurrentStep] = _CurrentStep;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deactivates a step by putting None in its slot. As in Add, an out-of-range value is
        /// ignored.
        /// </summary>
        public void Remove(SetupStep _StepToRemove)
        {
            try
            {
                List[(int)_StepToRemove] = SetupStep.None;
            }
            catch
            {
            }
        }

        public SetupStep GetNextStep
        {
            get
            {
                int intPreviousCurrentStepIndex = CurrentStepIndex;

                SetupStep stp = new SetupStep();
                try
                {
                    // From Welcome the index jumps straight to Options without a scan; from any
                    // other position it pre-increments and skips None slots. Example: in the
                    // default flow starting at Welcome, the first read gives Options and the next
                    // read skips None slots up to Results.
                    if (CurrentStepIndex == (int)SetupStep.Welcome)
                        CurrentStepIndex = (int)SetupStep.Options;
                    else
                        while (this.List[++CurrentStepIndex].Equals(SetupStep.None)) { }

                    stp = (SetupStep)this.List[CurrentStepIndex];
                }
                catch
                {
                    // Past the last slot the index goes back to where it was, so a later call
                    // starts from the last step again.
                    CurrentStepIndex = intPreviousCurrentStepIndex;
                    stp = (SetupStep)this.List[intPreviousCurrentStepIndex];
                }

                return stp;
            }
        }

        public SetupStep GetPreviousStep
        {
            get
            {
                int intPreviousCurrentStepIndex = CurrentStepIndex;

                SetupStep stp = new SetupStep();

                try
                {
                    // Walks backwards past None slots; below index 0 the catch returns the old
                    // step and puts CurrentStepIndex back.
                    do
                    {
                        --CurrentStepIndex;
                    } while ((SetupStep)this.List[CurrentStepIndex] == SetupStep.None);
                    // Example: in the default flow with the welcome screen hidden, only Options
                    // and Results are active, so stepping back from the lower of the two runs
                    // below 0 and returns that same step.
                    stp = (SetupStep)this.List[CurrentStepIndex];
                }
                catch
                {
                    CurrentStepIndex = intPreviousCurrentStepIndex;
                    stp = (SetupStep)this.List[intPreviousCurrentStepIndex];
                }

                return stp;
            }
        }

        public SetupStep GetFirstStep
        {
            get
            {
                // The index resets to 0 and is pre-incremented, so slot 0 itself is never checked.
                // The loop skips None and Welcome slots, so the result is the first real step
                // after the welcome page.
                CurrentStepIndex = 0;
                SetupStep stp = new SetupStep();

                try
                {
                    while (this.List[++CurrentStepIndex].Equals(SetupStep.None)
                    || this.List[CurrentStepIndex].Equals(SetupStep.Welcome)) { }
                    stp = (SetupStep)this.List[CurrentStepIndex];
                }
                catch
                {
                    stp = (SetupStep)this.List[CurrentStepIndex];
                }

                return stp;
            }
        }

        public SetupStep GetLastStep
        {
            get
            {
                // Goes to Finish when that slot is active, otherwise to Results. CurrentStepIndex
                // moves there too, so a following GetPreviousStep walks back from that step.
                if(Finish)
                {
                    this.CurrentStepIndex = (int)SetupStep.Finish;
                    return (SetupStep)this.List[(int)SetupStep.Finish];
                }
                this.CurrentStepIndex = (int)SetupStep.Results;
                return (SetupStep)this.List[(int)SetupStep.Results];
            }
        }
    }
}
