// Stand-in for the host's plug-in SDK: system grades, computed from a baseline's results.
using System;
using System.Collections.Generic;

namespace Jalrerel.PluginSDK.DataModel
{
    public class SystemGradeComponent
    {
        public int ResultID { get; set; }
        /// <summary>The score that earns a grade of 10.</summary>
        public double Reference { get; set; }
        public double Weight { get; set; }
    }

    public class SystemGrade
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<SystemGradeComponent> Components { get; set; } = new List<SystemGradeComponent>();

        /// <summary>10 times the baseline's root value for the component's result over the reference,
        /// at most 10; null when the baseline has no such result.</summary>
        internal double? ComponentGrade(Baseline baseline, SystemGradeComponent component)
        {
            Result result = baseline.FindRootResult(component.ResultID);
            if (result == null)
                return null;
            return Math.Min(10, 10 * result.Value / component.Reference);
        }

        /// <summary>The weighted mean of the grades of the components that the baseline has; 0 when it has none.</summary>
        public double ComputeGrade(Baseline baseline)
        {
            double sum = 0, weights = 0;
            foreach (SystemGradeComponent component in Components)
            {
                double? grade = ComponentGrade(baseline, component);
                if (grade == null)
                    continue;
                sum += grade.Value * component.Weight;
                weights += component.Weight;
            }
            return weights > 0 ? sum / weights : 0;
        }
    }

    public class SystemGradeCalculation
    {
        public SystemGradeCalculation() { }

        public SystemGradeCalculation(SystemGrade grade, Baseline baseline)
        {
            BaselineGUID = baseline.GUID;
            GradeName = grade.Name;
            GradeDescription = grade.Description;
            SystemGrade = grade.ComputeGrade(baseline);
            ComponentWithLowestGrade = -1;
            foreach (SystemGradeComponent component in grade.Components)
            {
                double? componentGrade = grade.ComponentGrade(baseline, component);
                if (componentGrade != null && (ComponentWithLowestGrade < 0 || componentGrade < LowestComponentGrade))
                {
                    LowestComponentGrade = componentGrade.Value;
                    ComponentWithLowestGrade = component.ResultID;
                }
            }
        }

        public string BaselineGUID { get; set; }
        public string GradeName { get; set; }
        public string GradeDescription { get; set; }
        public double SystemGrade { get; set; }
        public double LowestComponentGrade { get; set; }
        /// <summary>The result ID of the weakest component, -1 when none.</summary>
        public int ComponentWithLowestGrade { get; set; }
    }
}
