/*
 * Stand-in for JAVAD's CSTransLib (Win32/CSTransLib.dll), over PROJ and SQLite.
 * Only the members that CSTransform.CSTrans.Load looks up, under their undecorated names.
 * Built as an ELF shared object named Win32/CSTransLib.dll.
 *
 * A datum text is a PROJ CRS definition ("+proj=... +type=crs", or anything proj_create takes).
 * A transformation goes from WGS 84 geographic 3D (EPSG:4979) to that CRS; its input is
 * latitude, longitude (degrees) and height.
 * geod_init, geod_inverse and geod_direct are PROJ's own: this library needs libproj, so
 * dlsym on its handle finds them there.
 * ?GetVersionString@@YAPBDXZ: ld reads "@@" as a symbol version, so the symbol is
 * ?GetVersionString of version YAPBDXZ (CSTransLib.map); the kernel32 stand-in's
 * GetProcAddress looks such a name up with dlvsym.
 */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <proj.h>
#include <sqlite3.h>

enum { KIND_NONE = -1, KIND_GEO, KIND_ECEF, KIND_GRID };

typedef struct
{
    PJ *Op;    /* EPSG:4979 -> the CRS, axes normalized: lon, lat, h -> east, north, up */
    int Kind;
} CSTransBase;

typedef struct
{
    sqlite3 *Db;
    char *Answer;   /* the last fetchTransList answer, kept until the next one */
} CSTransFactory;

static double TransformationEpoch = 0;
static char *DataPath = NULL;

const char *GetVersionString(void) __asm__("\"?GetVersionString@@YAPBDXZ\"");
const char *GetVersionString(void)
{
    return "2.6.3.61111";
}

/* geodetic, geocentric or projected: a bound CRS (+towgs84) or a compound CRS by its base */
static int CrsKind(PJ *crs)
{
    PJ *base = NULL;
    int kind = KIND_NONE;

    switch (proj_get_type(crs))
    {
    case PJ_TYPE_GEOGRAPHIC_2D_CRS:
    case PJ_TYPE_GEOGRAPHIC_3D_CRS:
        return KIND_GEO;
    case PJ_TYPE_GEOCENTRIC_CRS:
        return KIND_ECEF;
    case PJ_TYPE_PROJECTED_CRS:
        return KIND_GRID;
    case PJ_TYPE_BOUND_CRS:
        base = proj_get_source_crs(NULL, crs);
        break;
    case PJ_TYPE_COMPOUND_CRS:
        base = proj_crs_get_sub_crs(NULL, crs, 0);
        break;
    default:
        break;
    }
    if (base)
    {
        kind = CrsKind(base);
        proj_destroy(base);
    }
    return kind;
}

void *CSharp_CSTransFactory_create(const char *datum)
{
    CSTransBase *t;
    PJ *src, *dst, *op, *norm = NULL;
    int kind;

    if (!datum || !*datum)
        return NULL;
    dst = proj_create(NULL, datum);
    if (!dst)
        return NULL;
    kind = CrsKind(dst);
    src = proj_create(NULL, "EPSG:4979");
    op = (kind == KIND_NONE || !src) ? NULL : proj_create_crs_to_crs_from_pj(NULL, src, dst, NULL, NULL);
    if (op)
    {
        norm = proj_normalize_for_visualization(NULL, op);
        proj_destroy(op);
    }
    proj_destroy(src);
    proj_destroy(dst);
    if (!norm)
        return NULL;
    t = malloc(sizeof(CSTransBase));
    t->Op = norm;
    t->Kind = kind;
    return t;
}

int CSharp_CSTransFactory_destroy(void *p)
{
    CSTransBase *t = p;

    if (!t)
        return 0;
    proj_destroy(t->Op);
    free(t);
    return 1;
}

/* epoch: the time coordinate, 0 for none */
static int Forward(CSTransBase *t, double lat, double lon, double h, double epoch,
                   double *x, double *y, double *z)
{
    PJ_COORD c;

    *x = *y = *z = NAN;
    if (!t)
        return 0;
    c = proj_coord(lon, lat, h, epoch != 0 ? epoch : HUGE_VAL);
    proj_errno_reset(t->Op);
    c = proj_trans(t->Op, PJ_FWD, c);
    if (proj_errno(t->Op) || !isfinite(c.xyz.x) || !isfinite(c.xyz.y) || !isfinite(c.xyz.z))
        return 0;
    if (t->Kind == KIND_ECEF)
    {
        *x = c.xyz.x;
        *y = c.xyz.y;
    }
    else
    {
        /* latitude, longitude / northing, easting */
        *x = c.xyz.y;
        *y = c.xyz.x;
    }
    *z = c.xyz.z;
    return 1;
}

int CSharp_CSTransBase_forward(void *t, double lat, double lon, double h,
                               double *x, double *y, double *z)
{
    return Forward(t, lat, lon, h, TransformationEpoch, x, y, z);
}

/* T is handed to PROJ as the time coordinate; T and Tout are left as they are */
int CSharp_CSTransBase_forward_t(void *t, double lat, double lon, double h, double *T,
                                 double *x, double *y, double *z, double *Tout)
{
    (void)Tout;
    return Forward(t, lat, lon, h, *T, x, y, z);
}

void *CSharp_new_CSTransFactory(const char *path)
{
    CSTransFactory *f;
    sqlite3 *db = NULL;

    if (!path || sqlite3_open_v2(path, &db, SQLITE_OPEN_READONLY, NULL) != SQLITE_OK)
    {
        sqlite3_close(db);
        return NULL;
    }
    f = calloc(1, sizeof(CSTransFactory));
    f->Db = db;
    return f;
}

int CSharp_delete_CSTransFactory(void *p)
{
    CSTransFactory *f = p;

    if (!f)
        return 0;
    sqlite3_close(f->Db);
    free(f->Answer);
    free(f);
    return 1;
}

/* the datum text that CoordinateSystems holds for the target id and zone, "" where none */
const char *CSharp_CSTransFactory_fetchTransList(void *p,
    const char *sourceCoordinateSystemID, const char *sourceCoordinateSystemZN,
    const char *sourceVerticalSystemID, const char *sourceVerticalSystemZN, const char *sourceGeoidID,
    const char *targetCoordinateSystemID, const char *targetCoordinateSystemZN,
    const char *targetVerticalSystemID, const char *targetVerticalSystemZN, const char *targetGeoidID,
    const char *languageID)
{
    CSTransFactory *f = p;
    sqlite3_stmt *st = NULL;
    const char *datum = NULL;

    if (!f)
        return "";
    free(f->Answer);
    f->Answer = NULL;
    if (sqlite3_prepare_v2(f->Db, "SELECT Datum FROM CoordinateSystems WHERE CSID = ?1 AND CSZN = ?2",
                           -1, &st, NULL) == SQLITE_OK)
    {
        sqlite3_bind_text(st, 1, targetCoordinateSystemID ? targetCoordinateSystemID : "", -1, SQLITE_TRANSIENT);
        sqlite3_bind_text(st, 2, targetCoordinateSystemZN ? targetCoordinateSystemZN : "", -1, SQLITE_TRANSIENT);
        if (sqlite3_step(st) == SQLITE_ROW)
            datum = (const char *)sqlite3_column_text(st, 0);
        if (datum)
            f->Answer = strdup(datum);
    }
    sqlite3_finalize(st);
    return f->Answer ? f->Answer : "";
}

/* CoordinateSystemDB.db3 holds no geoids */
const char *CSharp_CSTransFactory_fetchGeoids(void *p, const char *verticalSystemID,
                                              const char *verticalSystemZN, const char *languageID)
{
    return "";
}

void CSharp_CSTransFactory_SetTransformationEpoch(double epoch)
{
    TransformationEpoch = epoch;
}

/* no map (grid) files are kept */
void CSharp_CSTransFactory_ClearMapFileList(void)
{
}

const char *CSharp_CSTransBase_SetDataPath(const char *path)
{
    free(DataPath);
    DataPath = strdup(path ? path : "");
    return DataPath;
}
