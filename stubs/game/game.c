/* Stand-in for the device's native "game" library (Google Play Games sign-in, leaderboards and
   achievements; store billing) that GoogleGameService and IAPService call through [DllImport("game")].
   It keeps the local player's state in memory, answers every callback before returning, prints UI
   calls to stderr, and bills nothing: purchases fail and only what a test records (BFTest*) is owned. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*RespCb)(void *h, int code);
typedef void (*JsonCb)(void *h, int len, const char *json);
typedef void (*CodeJsonCb)(void *h, int code, int len, const char *json);
typedef void (*ScoreCb)(void *h, int code, int64_t score);
typedef void (*NamesCb)(void *h, int n, const char **names);

enum { OK = 0, NOT_LOGGED_IN = 4, BAD_BOARD = 8, BAD_ACH = 9, BAD_PARAM = 10,
       PURCHASE_FAILED = 3, REFRESH_FAILED = 13, MAXN = 64, KEYLEN = 128 };

static int signedIn;
static struct { char key[KEYLEN]; int64_t best; } boards[MAXN];
static struct { char key[KEYLEN]; int unlocked, revealed, progress; } achs[MAXN];
static struct { char name[KEYLEN]; int sandbox, failed, outstanding; } buys[MAXN];
static struct { char *s[6]; double price, usd; } prods[MAXN]; /* s: name id currency priceString title description */
static int nBoards, nAchs, nBuys, nProds;

/* a growing JSON text */
typedef struct { char *p; size_t n, cap; } Buf;

static void put(Buf *b, const char *fmt, ...)
{
	va_list a;
	va_start(a, fmt);
	int need = vsnprintf(NULL, 0, fmt, a);
	va_end(a);
	if (b->n + need + 1 > b->cap) { b->cap = (b->n + need + 1) * 2; b->p = realloc(b->p, b->cap); }
	va_start(a, fmt);
	vsnprintf(b->p + b->n, need + 1, fmt, a);
	va_end(a);
	b->n += need;
}

static void str(Buf *b, const char *s)
{
	put(b, "\"");
	for (; s && *s; s++)
		if (*s == '"' || *s == '\\') put(b, "\\%c", *s);
		else if ((unsigned char)*s < 0x20) put(b, "\\u%04x", (unsigned char)*s);
		else put(b, "%c", *s);
	put(b, "\"");
}

static int empty(const char *s) { return !s || !*s; }

static int64_t *board(const char *key, int add)
{
	for (int i = 0; i < nBoards; i++) if (!strcmp(boards[i].key, key)) return &boards[i].best;
	if (!add || nBoards == MAXN) return NULL;
	snprintf(boards[nBoards].key, KEYLEN, "%s", key);
	boards[nBoards].best = INT64_MIN;
	return &boards[nBoards++].best;
}

static int ach(const char *key)
{
	for (int i = 0; i < nAchs; i++) if (!strcmp(achs[i].key, key)) return i;
	if (nAchs == MAXN) return -1;
	memset(&achs[nAchs], 0, sizeof achs[0]);
	snprintf(achs[nAchs].key, KEYLEN, "%s", key);
	return nAchs++;
}

static int prod(const char *name)
{
	for (int i = 0; i < nProds; i++) if (name && !strcmp(prods[i].s[0], name)) return i;
	return -1;
}

/* ---- sign-in ---- */

int BFGoogleGameIsLoggedIn(void) { return signedIn; }

void BFGoogleGameLogin(RespCb cb, void *h) { signedIn = 1; fprintf(stderr, "[game] signed in\n"); cb(h, OK); }

void BFGoogleGameLogout(void) { signedIn = 0; }

/* the local player, as JSON members */
#define ME "\"PersonId\":\"g100000000001\",\"Alias\":\"Player\"}"

void BFGoogleGameGetMe(JsonCb cb, void *h)
{
	Buf b = {0};
	if (signedIn) put(&b, "{" ME);
	cb(h, (int)b.n, b.p);
	free(b.p);
}

/* ---- leaderboards ---- */

void BFGoogleGamePostScore(RespCb cb, void *h, int64_t score, const char *key)
{
	int64_t *best;
	if (!signedIn) { cb(h, NOT_LOGGED_IN); return; }
	if (empty(key) || !(best = board(key, 1))) { cb(h, BAD_BOARD); return; }
	if (score > *best) *best = score;
	fprintf(stderr, "[game] score %lld posted to %s\n", (long long)score, key);
	cb(h, OK);
}

void BFGoogleGameGetLeaderboardScores(CodeJsonCb cb, void *h, int timeScope, int playerScope, uint32_t maxResults, const char *key)
{
	if (!signedIn) { cb(h, NOT_LOGGED_IN, 0, NULL); return; }
	if (empty(key)) { cb(h, BAD_BOARD, 0, NULL); return; }
	int64_t *best = board(key, 0);
	Buf b = {0};
	put(&b, "[");
	if (best && maxResults > 0)
	{
		put(&b, "{\"Person\":{\"$type\":\"gg\"," ME ",\"Score\":%lld,\"Rank\":1}", (long long)*best);
	}
	put(&b, "]");
	cb(h, OK, (int)b.n, b.p);
	free(b.p);
}

void BFGoogleGameGetMyScore(ScoreCb cb, void *h, int timeScope, const char *key)
{
	if (!signedIn) { cb(h, NOT_LOGGED_IN, 0); return; }
	if (empty(key)) { cb(h, BAD_BOARD, 0); return; }
	int64_t *best = board(key, 0);
	cb(h, OK, best ? *best : 0);
}

static void ui(RespCb cb, void *h, const char *what, const char *key)
{
	if (!signedIn) { cb(h, NOT_LOGGED_IN); return; }
	fprintf(stderr, "[game] %s%s%s shown and closed\n", what, key ? " " : "", key ? key : "");
	cb(h, OK);
}

void BFGoogleGameDisplayLeaderboardsUI(RespCb cb, void *h, const char *key) { ui(cb, h, "leaderboard", key ? key : ""); }

void BFGoogleGameDisplayAllLeaderboardsUI(RespCb cb, void *h) { ui(cb, h, "all leaderboards", NULL); }

void BFGoogleGameDisplayAllAchievementsUI(RespCb cb, void *h) { ui(cb, h, "achievements", NULL); }

/* ---- achievements ---- */

/* what: 'u' unlock, 'r' reveal, 's' set progress (at least n), 'i' increment by n */
static void achieve(RespCb cb, void *h, const char *key, char what, int n)
{
	int i;
	if (!signedIn) { cb(h, NOT_LOGGED_IN); return; }
	if (empty(key) || (i = ach(key)) < 0) { cb(h, BAD_ACH); return; }
	if (n < 0) { cb(h, BAD_PARAM); return; }
	if (what == 'u' && !achs[i].unlocked) fprintf(stderr, "[game] achievement %s unlocked\n", key);
	if (what == 'u') achs[i].unlocked = achs[i].revealed = 1;
	if (what == 'r') achs[i].revealed = 1;
	if (what == 's' && n > achs[i].progress) achs[i].progress = n;
	if (what == 'i') achs[i].progress += n;
	cb(h, OK);
}

void BFGoogleGameUnlockAchievement(RespCb cb, void *h, const char *key) { achieve(cb, h, key, 'u', 0); }

void BFGoogleGameRevealAchievement(RespCb cb, void *h, const char *key) { achieve(cb, h, key, 'r', 0); }

void BFGoogleGameSetAchievementProgress(RespCb cb, void *h, const char *key, int progress) { achieve(cb, h, key, 's', progress); }

void BFGoogleGameIncrementAchievementProgress(RespCb cb, void *h, const char *key, int steps) { achieve(cb, h, key, 'i', steps); }

void BFGoogleGameLoadAchievements(CodeJsonCb cb, void *h, int forceReload)
{
	if (!signedIn) { cb(h, NOT_LOGGED_IN, 0, NULL); return; }
	Buf b = {0};
	put(&b, "[");
	for (int i = 0; i < nAchs; i++)
	{
		put(&b, "%s{\"Key\":", i ? "," : "");
		str(&b, achs[i].key);
		put(&b, ",\"Unlocked\":%s,\"Revealed\":%s,\"Progress\":%d}", achs[i].unlocked ? "true" : "false",
			achs[i].revealed ? "true" : "false", achs[i].progress);
	}
	put(&b, "]");
	cb(h, OK, (int)b.n, b.p);
	free(b.p);
}

/* ---- billing ---- */

void BFIAPPurchaseProduct(RespCb cb, void *h, const char *name)
{
	fprintf(stderr, "[game] purchase of %s: not paid\n", name ? name : "");
	cb(h, PURCHASE_FAILED);
}

/* hands over the outstanding purchases that match once, as [{"1":name,"2":isSandbox}] */
static void consume(JsonCb cb, void *h, const char *name, int failed)
{
	Buf b = {0};
	int n = 0;
	put(&b, "[");
	for (int i = 0; i < nBuys; i++)
		if (buys[i].outstanding && buys[i].failed == failed && (!name || !strcmp(buys[i].name, name)))
		{
			buys[i].outstanding = 0;
			put(&b, "%s{\"1\":", n++ ? "," : "");
			str(&b, buys[i].name);
			put(&b, ",\"2\":%s}", buys[i].sandbox ? "true" : "false");
		}
	put(&b, "]");
	cb(h, n ? (int)b.n : 0, b.p);
	free(b.p);
}

void BFIAPConsumeOutstandingPurchases(JsonCb cb, void *h) { consume(cb, h, NULL, 0); }

void BFIAPConsumeOutstandingVerificationFailedPurchases(JsonCb cb, void *h) { consume(cb, h, NULL, 1); }

void BFIAPConsumePurchases(JsonCb cb, void *h, const char *name) { consume(cb, h, name ? name : "", 0); }

void BFIAPConsumeVerificaionFailedPurchases(JsonCb cb, void *h, const char *name) { consume(cb, h, name ? name : "", 1); }

int BFIAPGetProductNames(NamesCb cb, void *h)
{
	const char *names[MAXN];
	for (int i = 0; i < nProds; i++) names[i] = prods[i].s[0];
	cb(h, nProds, names);
	return nProds;
}

/* products as [{"1":name,"2":id,"3":price,"4":usdPrice,"5":currency,"6":priceString,"7":title,"8":description}] */
static int products(JsonCb cb, void *h, int only)
{
	Buf b = {0};
	int n = 0;
	put(&b, "[");
	for (int i = 0; i < nProds; i++)
	{
		if (only >= 0 && i != only) continue;
		put(&b, "%s{\"1\":", n++ ? "," : "");
		str(&b, prods[i].s[0]);
		put(&b, ",\"2\":");
		str(&b, prods[i].s[1]);
		put(&b, ",\"3\":%g,\"4\":%g", prods[i].price, prods[i].usd);
		for (int k = 2; k < 6; k++) { put(&b, ",\"%d\":", k + 3); str(&b, prods[i].s[k]); }
		put(&b, "}");
	}
	put(&b, "]");
	cb(h, n ? (int)b.n : 0, b.p);
	free(b.p);
	return n;
}

int BFIAPGetProduct(JsonCb cb, void *h, const char *name)
{
	int i = prod(name);
	if (i < 0) { cb(h, 0, NULL); return 0; }
	return products(cb, h, i);
}

int BFIAPGetProducts(JsonCb cb, void *h) { return products(cb, h, -1); }

int BFIAPNumberPurchasedForProduct(const char *name)
{
	int n = 0;
	for (int i = 0; i < nBuys; i++) n += !buys[i].failed && name && !strcmp(buys[i].name, name);
	return n;
}

int BFIAPTotalNumberOfProductPurchased(void)
{
	int n = 0;
	for (int i = 0; i < nBuys; i++) n += !buys[i].failed;
	return n;
}

/* there is a store to buy from once products are listed */
int BFIAPCanPurchase(void) { return nProds > 0; }

int BFIAPHasProductInformation(void) { return nProds > 0; }

void BFIAPClearPurchaseHistory(void) { nBuys = 0; }

/* hands the recorded, verified purchases over again */
void BFIAPRestorePurchases(RespCb cb, void *h)
{
	for (int i = 0; i < nBuys; i++) if (!buys[i].failed) buys[i].outstanding = 1;
	cb(h, OK);
}

void BFIAPRefreshProducts(RespCb cb, void *h) { cb(h, nProds ? OK : REFRESH_FAILED); }

/* ---- test hooks: what a store or a player would have done ---- */

void BFTestRecordPurchase(const char *name, int isSandbox, int verificationFailed)
{
	if (nBuys == MAXN) return;
	snprintf(buys[nBuys].name, KEYLEN, "%s", name ? name : "");
	buys[nBuys].sandbox = isSandbox != 0;
	buys[nBuys].failed = verificationFailed != 0;
	buys[nBuys++].outstanding = 1;
}

void BFTestAddProduct(const char *name, const char *id, double price, double usdPrice, const char *currency,
	const char *priceString, const char *title, const char *description)
{
	const char *s[6] = { name, id, currency, priceString, title, description };
	int i = prod(name);
	if (i < 0) { if (nProds == MAXN) return; i = nProds++; }
	else for (int k = 0; k < 6; k++) free(prods[i].s[k]);
	for (int k = 0; k < 6; k++) prods[i].s[k] = strdup(s[k] ? s[k] : "");
	prods[i].price = price;
	prods[i].usd = usdPrice;
}

void BFTestReset(void)
{
	for (int i = 0; i < nProds; i++) for (int k = 0; k < 6; k++) free(prods[i].s[k]);
	signedIn = nBoards = nAchs = nBuys = nProds = 0;
}
