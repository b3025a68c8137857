/*
 * Stand-in for JAVAD's cogo library (Win32/cogo.dll), over PROJ.
 * Only the members that CSTransform.CSTransCoGo.Load looks up, under their undecorated names.
 * Built as an ELF shared object named Win32/cogo.dll.
 *
 * A grid transformer is made from a datum text that is a projected PROJ CRS definition
 * ("+proj=... +type=crs"). A point is latitude, longitude (degrees) and ellipsoidal height,
 * taken as they are in the CRS's own geographic system (no datum shift, no epoch).
 * Scale factors: grid scale factor and meridian convergence (degrees) from proj_factors,
 * elevation factor R / (R + h) with R = sqrt(M N) the Gaussian mean radius of the CRS's
 * ellipsoid at the latitude, combined ground factor = grid * elevation.
 * Transformers are kept by datum text and points are small; the caller frees neither.
 */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <proj.h>

typedef struct GridTransformer
{
    char *Datum;
    PJ *Crs;        /* the projected CRS */
    double A;       /* its ellipsoid: semi-major axis, first eccentricity squared */
    double E2;
    struct GridTransformer *Next;
} GridTransformer;

typedef struct
{
    double Lat;
    double Lon;
    double H;
} GridPoint;

static GridTransformer *Transformers = NULL;
static char *DataPath = NULL;

/* the projected CRS itself, or that of a bound (+towgs84) or compound CRS */
static PJ *ProjectedCrs(PJ *crs)
{
    PJ *base = NULL;

    switch (proj_get_type(crs))
    {
    case PJ_TYPE_PROJECTED_CRS:
        return crs;
    case PJ_TYPE_BOUND_CRS:
        base = proj_get_source_crs(NULL, crs);
        break;
    case PJ_TYPE_COMPOUND_CRS:
        base = proj_crs_get_sub_crs(NULL, crs, 0);
        break;
    default:
        break;
    }
    proj_destroy(crs);
    return base ? ProjectedCrs(base) : NULL;
}

void *CSharp_cogo_COGOFactory_create_transformer__SWIG_0(const char *datum, const char *id, const char *wgs_epoch)
{
    GridTransformer *t;
    PJ *crs, *ellipsoid;
    double a = 0, b = 0, invf = 0;
    int computed = 0;

    if (!datum || !*datum)
        return NULL;
    for (t = Transformers; t; t = t->Next)
        if (strcmp(t->Datum, datum) == 0)
            return t;
    crs = proj_create(NULL, datum);
    crs = crs ? ProjectedCrs(crs) : NULL;
    if (!crs)
        return NULL;
    ellipsoid = proj_get_ellipsoid(NULL, crs);
    if (!ellipsoid || !proj_ellipsoid_get_parameters(NULL, ellipsoid, &a, &b, &computed, &invf))
    {
        proj_destroy(ellipsoid);
        proj_destroy(crs);
        return NULL;
    }
    proj_destroy(ellipsoid);
    t = malloc(sizeof(GridTransformer));
    t->Datum = strdup(datum);
    t->Crs = crs;
    t->A = a;
    t->E2 = 1 - (b * b) / (a * a);
    t->Next = Transformers;
    Transformers = t;
    return t;
}

void *CSharp_cogo_IGridTransformer_create_point__SWIG_0(void *transformer, double lat, double lon, double h, const char *id)
{
    GridPoint *pt;

    if (!transformer)
        return NULL;
    pt = malloc(sizeof(GridPoint));
    pt->Lat = lat;
    pt->Lon = lon;
    pt->H = h;
    return pt;
}

/* 1.0 on success, 0.0 on failure */
double CSharp_cogo_IGridTransformer_scale_factors_and_convergence(void *transformer, void *point,
    double *combined, double *elevation, double *gridScale, double *convergence)
{
    GridTransformer *t = transformer;
    GridPoint *pt = point;
    PJ_FACTORS f;
    double phi, w, m, n, r;

    *combined = *elevation = *gridScale = *convergence = 0;
    if (!t || !pt)
        return 0.0;
    phi = proj_torad(pt->Lat);
    proj_errno_reset(t->Crs);
    f = proj_factors(t->Crs, proj_coord(proj_torad(pt->Lon), phi, 0, 0));
    if (proj_errno(t->Crs) || !isfinite(f.meridional_scale))
        return 0.0;
    w = sqrt(1 - t->E2 * sin(phi) * sin(phi));
    m = t->A * (1 - t->E2) / (w * w * w);
    n = t->A / w;
    r = sqrt(m * n);
    *gridScale = f.meridional_scale;
    *convergence = proj_todeg(f.meridian_convergence);
    *elevation = r / (r + pt->H);
    *combined = *gridScale * *elevation;
    return 1.0;
}

void CSharp_cogo_COGOFactory_set_path(const char *path)
{
    free(DataPath);
    DataPath = strdup(path ? path : "");
}
