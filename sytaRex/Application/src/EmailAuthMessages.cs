/*
 * Immutable records for the email start and confirm steps; each reply pairs a Code with an
 * optional payload.
 */
namespace sytaRex.Application;

public sealed record EmailStartReply(string Code, string? ChallengeId = null);

public sealed record EmailConfirmRequest(string ChallengeId, string Code, DeviceIdentity Device);

public sealed record EmailConfirmReply(string Code, string? EmailProof = null);
