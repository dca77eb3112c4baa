/*
 * Declares the card list by closing PoolListBase over card items.
 */
namespace EllaTec.Codes.Model.Mod;

public class ModKwaiKfCardList : PoolListBase<ModKwaiKfCardItem>;
