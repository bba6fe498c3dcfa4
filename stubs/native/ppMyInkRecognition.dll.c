/* Stands in for ppMyInkRecognition.dll, the native handwriting engine that Proto's ppRecog calls.
   Plain stand-in: it loads and initialises, leaves ink order and points as they are, splits the
   points it is given into strokes, lines and characters (one box per group of overlapping
   strokes) and answers each character with a placeholder code. Points: a (-1,-1) or (-1,0)
   ends a stroke; the last point marks the end of the stream. */
#include <stdlib.h>
#include <stdint.h>

#define PLACEHOLDER 0x25A1u /* WHITE SQUARE */

typedef struct { uint32_t CharCode; uint16_t Left, Right, Top, Bottom, CandCount; uint32_t Cand[9]; } CharInfo;
typedef struct { int start, l, t, r, b; } Box;

static int engine[2];
static CharInfo *result;

int GetRecogLib(void **h) { *h = &engine[0]; return 1; }
int InitRecog(void **h) { return *h == &engine[0] ? 0 : -1; }
int GetRecogLibJP(void **h) { *h = &engine[1]; return 1; }
int InitRecogJP(void **h) { return *h == &engine[1] ? 0 : -1; }
int ppSetRecogType(void **h, int type) { return *h != 0; }
void ReleaseFileMapping(void **h) { }
int FreeRecogLib(void **h) { *h = 0; return 1; }
void DeleteRecogTempMemory(void) { free(result); result = 0; }
void DeleteRecogTempMemoryJP(void) { DeleteRecogTempMemory(); }
/* Finds no stray points: the arrays stay as they are. */
int ppRemoveFlyPoint(void **h, short *x, short *y, int n) { return 0; }

static void grow(Box *b, int x, int y)
{
    if (x < b->l) b->l = x;
    if (x > b->r) b->r = x;
    if (y < b->t) b->t = y;
    if (y > b->b) b->b = y;
}

/* Strokes in ink order, each with the index of its first point and its bounds. */
static int strokes(const short *x, const short *y, int n, Box *s)
{
    int k = 0, open = 0;
    for (int i = 0; i < n - 1; i++) {
        if (x[i] == -1 && (y[i] == -1 || y[i] == 0)) { open = 0; continue; }
        if (!open) { s[k].start = i; s[k].l = s[k].r = x[i]; s[k].t = s[k].b = y[i]; k++; open = 1; }
        else grow(&s[k - 1], x[i], y[i]);
    }
    return k;
}

/* Lines: a stroke joins the current line while it overlaps the line vertically. first[j] is the
   index of line j's first stroke; returns the number of lines. */
static int lines(const Box *s, int k, Box *ln, int *first)
{
    int m = 0;
    for (int i = 0; i < k; i++) {
        if (m > 0 && s[i].t <= ln[m - 1].b && s[i].b >= ln[m - 1].t) { grow(&ln[m - 1], s[i].l, s[i].t); grow(&ln[m - 1], s[i].r, s[i].b); continue; }
        ln[m] = s[i]; first[m++] = i;
    }
    first[m] = k;
    return m;
}

void ppReOrderInk(void **h, short *x, short *y, int n, uint16_t *res, int size, int *err)
{
    Box *s = malloc(sizeof(Box) * (n + 1)), *ln = malloc(sizeof(Box) * (n + 1));
    int *first = malloc(sizeof(int) * (n + 2));
    int m = lines(s, strokes(x, y, n, s), ln, first);
    *err = -1;
    if (2 + 6 * m <= size) {
        res[0] = (uint16_t)m; res[1] = (uint16_t)(m >> 16);
        for (int j = 0; j < m; j++) {
            uint16_t *r = res + 2 + 6 * j;
            r[0] = (uint16_t)(ln[j].start * 2); r[1] = (uint16_t)((ln[j].start * 2) >> 16);
            r[2] = (uint16_t)ln[j].l; r[3] = (uint16_t)ln[j].t; r[4] = (uint16_t)ln[j].r; r[5] = (uint16_t)ln[j].b;
        }
        *err = 0;
    }
    free(s); free(ln); free(first);
}

static int byLeft(const void *a, const void *b) { return ((const Box *)a)->l - ((const Box *)b)->l; }

/* Strokes wholly inside the frame, in lines; in each line, strokes overlapping horizontally make
   one character, left to right. */
static CharInfo *recognize(short *x, short *y, uint16_t *charCount, uint16_t *lineCount, uint16_t *lineCharCount,
                           int n, int *err, int L, int T, int R, int B)
{
    Box *s = malloc(sizeof(Box) * (n + 1)), *ln = malloc(sizeof(Box) * (n + 1));
    int *first = malloc(sizeof(int) * (n + 2));
    int k = strokes(x, y, n, s), kept = 0, chars = 0;
    for (int i = 0; i < k; i++)
        if (s[i].l >= L && s[i].r <= R && s[i].t >= T && s[i].b <= B) s[kept++] = s[i];
    int m = lines(s, kept, ln, first);
    if (m > 1000) m = 1000;
    DeleteRecogTempMemory();
    result = calloc(kept + 1, sizeof(CharInfo));
    for (int j = 0; j < m; j++) {
        int c0 = chars;
        qsort(s + first[j], first[j + 1] - first[j], sizeof(Box), byLeft);
        for (int i = first[j]; i < first[j + 1]; i++) {
            CharInfo *c;
            if (chars > c0 && s[i].l <= result[chars - 1].Right) {
                c = &result[chars - 1];
                if (s[i].r > c->Right) c->Right = (uint16_t)s[i].r;
                if (s[i].t < c->Top) c->Top = (uint16_t)s[i].t;
                if (s[i].b > c->Bottom) c->Bottom = (uint16_t)s[i].b;
                continue;
            }
            c = &result[chars++];
            c->CharCode = PLACEHOLDER; c->CandCount = 1;
            c->Left = (uint16_t)s[i].l; c->Right = (uint16_t)s[i].r; c->Top = (uint16_t)s[i].t; c->Bottom = (uint16_t)s[i].b;
        }
        lineCharCount[j] = (uint16_t)(chars - c0);
    }
    free(s); free(ln); free(first);
    *charCount = (uint16_t)chars; *lineCount = (uint16_t)m; *err = 0;
    if (chars == 0) DeleteRecogTempMemory();
    return result;
}

CharInfo *ppRecognitionRect(void **h, short *x, short *y, uint16_t *cc, uint16_t *lc, uint16_t *lcc, int n, int *err,
                            int L, int T, int R, int B)
{
    return recognize(x, y, cc, lc, lcc, n, err, L, T, R, B);
}

CharInfo *ppRecognitionRectJP(void **h, short *x, short *y, uint16_t *cc, uint16_t *lc, uint16_t *lcc, int n, int *err,
                              int L, int T, int R, int B)
{
    return recognize(x, y, cc, lc, lcc, n, err, L, T, R, B);
}
