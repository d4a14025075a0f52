namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the outcome of an exception retry policy evaluation.
/// </summary>
/// <param name="ShouldRetry">True if the operation is eligible for retry.</param>
/// <param name="Delay">The delay duration to wait before executing the retry.</param>
/// <param name="ErrorKind">The classified error kind.</param>
/// <param name="Reason">A readable description of why the retry was triggered or aborted.</param>
public sealed record RetryDecision(
    bool ShouldRetry,
    TimeSpan Delay,
    DownloadErrorKind ErrorKind,
    string Reason
);
