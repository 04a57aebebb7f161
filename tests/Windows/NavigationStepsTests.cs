/*
 * Checks NavigationSteps moves between setup steps and stops at the ends.
 */
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup;
using Xunit;

namespace BrasaTro.Tests.Windows
{
    public class NavigationStepsTests
    {
        [Fact]
        public void EachStepKeepsItsSlotWithoutEvaluation()
        {
            NavigationSteps steps = new NavigationSteps(false, false);

            // The last step is Results right after construction.
            Assert.Equal(SetupStep.Results, steps.GetLastStep);
            // Adding Finish sets the Finish flag.
            steps.Add(SetupStep.Finish);
            Assert.True(steps.Finish);
        }

        [Fact]
        public void MovingPastTheFirstOrLastStepStaysOnIt()
        {
            // With these arguments the list runs from SelectProject at index 3 to Results at index
            // 9, and repeated moves past either end stay on that step.
            NavigationSteps steps = new NavigationSteps(false, true);

            Assert.Equal(SetupStep.SelectProject, steps.GetPreviousStep);
            Assert.Equal(SetupStep.SelectProject, steps.GetPreviousStep);
            Assert.Equal(3, steps.CurrentStepIndex);

            Assert.Equal(SetupStep.Results, steps.GetNextStep);
            Assert.Equal(SetupStep.Results, steps.GetNextStep);
            Assert.Equal(SetupStep.Results, steps.GetNextStep);
            Assert.Equal(9, steps.CurrentStepIndex);
        }
    }
}
