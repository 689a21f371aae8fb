using System;
using System.Collections.Generic;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// A named stage of a schema load, with its weight among the stages.
    /// </summary>
    public sealed class SchemaStep
    {
        public SchemaStep(string name, int weight)
        {
            Name = name;
            Weight = weight;
        }

        public string Name { get; private set; }

        public int Weight { get; private set; }
    }

    /// <summary>A report on how far a schema load has come.</summary>
    public sealed class SchemaProgress
    {
        /// <summary>Whole-load percentage, 0..100, weighted across the stages.</summary>
        public int Percent { get; set; }

        /// <summary>The stage in progress.</summary>
        public string Step { get; set; }
    }

    /// <summary>
    /// Turns "this step, this far through" into one whole-load percentage by weighting
    /// each step's share. The reported percentage never goes down.
    /// </summary>
    public sealed class SchemaProgressTracker
    {
        private readonly IReadOnlyList<SchemaStep> _steps;
        private readonly IProgress<SchemaProgress> _progress;
        private readonly int _total;
        private int _last;

        public SchemaProgressTracker(IReadOnlyList<SchemaStep> steps, IProgress<SchemaProgress> progress)
        {
            _steps = steps;
            _progress = progress;
            // The total weight is summed once, here. Weight has a private setter, so it cannot
            // drift afterwards.
            foreach (var step in steps)
                _total += step.Weight;
        }

        /// <summary>Report that a step is the given fraction through.</summary>
        public void Report(int stepIndex, double fraction)
        {
            // With no steps, or all weights zero, nothing is reported, which avoids dividing by
            // zero.
            if (_progress == null || _total == 0)
                return;
            var done = 0.0;
            // Steps before stepIndex count in full. An index past the last step counts every step,
            // which gives 100.
            for (var i = 0; i < stepIndex && i < _steps.Count; i++)
                done += _steps[i].Weight;
            if (stepIndex < _steps.Count)
                done += _steps[stepIndex].Weight * Math.Max(0, Math.Min(1, fraction));
            var percent = (int)Math.Round(100.0 * done / _total);
            // A late or out-of-order call cannot move the reported percentage backwards.
            if (percent < _last)
                percent = _last;
            _last = percent;
            _progress.Report(new SchemaProgress
            {
                Percent = percent,
                Step = stepIndex < _steps.Count ? _steps[stepIndex].Name : null
            });
        }

        /// <summary>Report that a step has begun.</summary>
        public void Begin(int stepIndex) => Report(stepIndex, 0);

        /// <summary>Report the load complete.</summary>
        public void Complete()
        {
            if (_progress == null)
                return;
            // Any later Report call is held at 100.
            _last = 100;
            _progress.Report(new SchemaProgress { Percent = 100, Step = "Done" });
        }
    }
}
