// Stand-in for the game's server: presents, the shop (medal and coin contents), the item exchange,
// the stone shop's product list and history, and the test paths. Store purchases stay unpaid: a
// receipt is never verified, so the purchase paths answer PURCHASE_VERIFY_ERROR.
using System;
using System.Collections.Generic;
using System.Linq;
using Peldaria;

namespace GameServer
{
    public static partial class Api
    {
        private static Dictionary<string, object> ShopContent(ShopDef d, long now)
        {
            return Wire.Dict("id", d.Id, "content", Wire.Content(d.ContentType, d.ContentId, d.Amount), "cost_type", d.CostType, "cost", d.Cost,
                "display_order", d.Id, "release_end", now + 30L * 86400);
        }

        private static Dictionary<string, object> ExchangeShop(Call c)
        {
            return Wire.Dict("master", c.State.Masters.ExchangeShopMaster(c.State.Now), "item_list", c.State.Masters.Exchange.Select(x => {
                int done;
                c.Account.ExchangeCount.TryGetValue(x.Id, out done);
                return (object)Wire.Dict("master", Wire.Dict("require_count", x.Require, "content", Wire.Content(x.ContentType, x.ContentId, x.Amount), "id", x.Id,
                    "count_limit", x.Limit, "title", "EXCHANGE_CONTENT_" + x.Id, "description", "EXCHANGE_CONTENT_" + x.Id), "exchange_count", done);
            }).ToList());
        }

        private static Dictionary<string, object> Exchange(Call c)
        {
            var a = c.Account;
            var x = c.State.Masters.Exchange.FirstOrDefault(e => e.Id == c.Int("target_id"));
            if (x == null) { throw new ApiException(ErrorCode.INVALID_EXCHANGE_TARGET); }
            int amount = Math.Max(1, c.Int("amount", 1));
            int done;
            a.ExchangeCount.TryGetValue(x.Id, out done);
            if (x.Limit > 0 && done + amount > x.Limit) { throw new ApiException(ErrorCode.EXCHANGE_LIMIT_REACHED); }
            int have;
            a.Items.TryGetValue(x.ItemId, out have);
            if (have < x.Require * amount) { throw new ApiException(ErrorCode.ITEM_NOT_ENOUGH); }
            c.State.UseItem(a, x.ItemId, x.Require * amount);
            c.State.Give(a, x.ContentType, x.ContentId, x.Amount * amount);
            a.ExchangeCount[x.Id] = done + amount;
            return Wire.Dict("items", Wire.Items(a), "shop", ExchangeShop(c));
        }

        private static List<object> Products(Call c)
        {
            return c.State.Masters.Products.Select(p => (object)Wire.Dict("product_id", p.Key, "price", 100 * p.Value, "amount", p.Value, "name", "PRODUCT_" + p.Key,
                "release_end", c.State.Now + 30L * 86400)).ToList();
        }

        private static void RegisterShop()
        {
            On("/present/list", c => Wire.Dict("presents", c.Account.Presents.OrderByDescending(p => p.CreatedAt).Select(p => (object)Wire.Present(p)).ToList()));
            On("/present/open", c => {
                var a = c.Account;
                var ids = c.Longs("present_ids");
                var opened = a.Presents.Where(p => ids.Count == 0 || ids.Contains(p.Id)).ToList();
                if (opened.Count == 0) { throw new ApiException(ErrorCode.ALREADY_GET_PRESENT); }
                var got = new List<Chara>();
                foreach (var p in opened) {
                    c.State.Give(a, p.ContentType, p.ContentId, p.Amount);
                    if (p.ContentType == 1) { got.Add(a.Characters.First(x => x.CharacterId == p.ContentId)); }
                    a.Presents.Remove(p);
                }
                return Wire.Dict("items", Wire.Items(a), "characters", Chars(c, got.Distinct()), "person", Wire.Person(c.State, a));
            });

            On("/shop/content_list", c => {
                // A shop (shop_m) sells the contents paid in its shop_type (ShopType: medal or coin).
                var shops = c.Longs("shop_ids");
                var types = c.State.Masters.Db.Query("SELECT id, shop_type FROM shop_m").Where(r => shops.Count == 0 || shops.Contains(Convert.ToInt64(r["id"])))
                    .Select(r => Masters.Int(r["shop_type"])).ToList();
                return Wire.Dict("shop_contents", c.State.Masters.Shop.Where(d => types.Contains(d.CostType))
                    .Select(d => (object)ShopContent(d, c.State.Now)).ToList());
            });
            On("/shop/buy", c => {
                var a = c.Account;
                var d = c.State.Masters.Shop.FirstOrDefault(x => x.Id == c.Int("shop_content_id"));
                if (d == null) { throw new ApiException(ErrorCode.BAD_REQUEST); }
                int amount = Math.Max(1, c.Int("amount", 1));
                if (d.ContentType == 8 && a.Accessories.Count + amount > 100) { throw new ApiException(ErrorCode.ACCESSORY_IS_FULL); }
                c.State.Pay(a, d.CostType == 1 ? 6 : 5, 0, d.Cost * amount);
                c.State.Give(a, d.ContentType, d.ContentId, d.Amount * amount);
                a.ShopHistory.Insert(0, Wire.Dict("id", c.State.NextId(), "person_id", a.PersonId, "shop_id", d.CostType, "content_type", d.ContentType,
                    "content_id", d.ContentId, "buy_amount", amount, "total_buy_amount", d.Amount * amount, "total_cost", d.Cost * amount,
                    "cost_type", d.CostType, "cost", d.Cost));
                return Ok();
            });
            On("/shop/history", c => Wire.Dict("history", c.Account.ShopHistory.Cast<object>().ToList()));
            On("/shop/stone_detail", c => Wire.Dict("details", new List<object>(), "free_stone", c.Account.Stone));
            On("/shop/stone_history", c => Wire.Dict("history", c.Account.StoneHistory.Cast<object>().ToList(), "purchased_stone", c.Account.PurchasedStone, "free_stone", c.Account.Stone));

            On("/item/exchange_list", c => Wire.Dict("shop_list", new List<object> { ExchangeShop(c) }));
            On("/item/exchange", c => Exchange(c));
            On("/item/exchange_job_tree", c => {
                // The exchange of a character's job tree (external_job_tree): the character it gives.
                var x = c.State.Masters.Exchange.FirstOrDefault(e => e.Id == c.Int("target_id"));
                if (x == null || x.ContentType != 11) { throw new ApiException(ErrorCode.INVALID_EXCHANGE_TARGET); }
                var d = Exchange(c);
                var chara = c.Account.Characters.First(ch => ch.CharacterId == x.ContentId);
                return Wire.Dict("character", Wire.Character(c.State, c.Account, chara), "shop", d["shop"]);
            });

            On("/purchase/product_list", c => Wire.Dict("product_list", Products(c)));
            On("/purchase/set_adult", c => { c.Account.IsAdult = c.Bool("is_adult") || !c.Has("is_adult"); return Ok(); });
            On("/purchase/google_pre", c => Wire.Dict("payload", Call.NewKey()));
            On("/purchase/apple", c => { throw new ApiException(ErrorCode.PURCHASE_VERIFY_ERROR); });
            On("/purchase/google", c => { throw new ApiException(ErrorCode.PURCHASE_VERIFY_ERROR); });

            On("/test/add_coin", c => { c.Account.Coin += c.Int("amount", 10000); return Wire.Dict("person", new List<object> { Wire.Person(c.State, c.Account) }); });
            On("/test/add_stone", c => { c.Account.Stone += c.Int("amount", 100); return Wire.Dict("person", new List<object> { Wire.Person(c.State, c.Account) }); });
            On("/test/add_item", c => { c.State.AddItem(c.Account, c.Int("item_m_id", 1), c.Int("amount", 1)); return Wire.Dict("items", Wire.Items(c.Account)); });
            On("/test/add_accessory", c => { c.State.AddAccessory(c.Account, c.Int("accessory_m_id", 1)); return Wire.Dict("accessories", c.Account.Accessories.Select(x => (object)Wire.Accessory(x)).ToList()); });
            On("/test/get_private_login_info", c => Wire.Dict("person_id", c.Account.PersonId, "uuid", c.Account.Uuid, "common_key", c.Account.CommonKey, "auth_count", c.Account.AuthCount));
            On("/test/set_virtual_timer", c => { c.State.TimeOffset = c.Long("offset"); return Ok(); });
            On("/test/unlink_game_center", c => { c.Account.DataLinkIds.Remove(1); return Ok(); });
        }
    }
}
