/// <summary>
/// Confirmation modal with no added behaviour; everything comes from ConfirmationModal.
/// </summary>
public class BackButtonModal : ConfirmationModal { }
