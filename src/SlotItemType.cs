/// <summary>
/// Eight reel symbols, which RuleTests numbers 1 to 8.
/// </summary>
public enum SlotItemType {
	slotItem1,
	slotItem2,
	slotItem3,
	slotItem4,
	slotItem5,
	slotItem6,
	slotItem7,
	slotItem8
}
