/*
 * Stand-in for the native layered elastic half-space solver Multi_space_static.dll
 * (entry point nds_solve_, called by Calculation.Nds through DllImport).
 *
 * This is NOT a multilayer solution. It treats the construction as a homogeneous elastic
 * half-space that has the E and nu of the layer holding depth z, and integrates the
 * Boussinesq point-load solution over the uniformly loaded circle (radius adl, pressure Pint).
 * The integration runs on a polar grid centred on the point's projection onto the surface:
 * the radial integrals are taken in closed form, so points on the surface under the load
 * (z = 0, r < adl) are exact limits; the angle is integrated numerically.
 *
 * Units and conventions:
 *   - r, z, adl, layer thicknesses in m; z is depth (downwards), z < 0 is taken as 0.
 *   - E and Pint in Pa; stresses come back in Pa (the caller divides them by 1e6).
 *   - Tension is positive, compression negative: under the load at the surface Sz = -Pint.
 *   - Uz is positive downwards (settlement), Ur positive away from the load axis.
 *   - Strains from Hooke's law with the local layer's E and nu; Erz is the engineering shear
 *     strain Trz / G.
 *   - Layer arrays are bottom-first: index nmedia-1 is the surface layer, index 0 the subgrade
 *     (its thickness is ignored: infinite). A point on an interface takes the upper layer.
 *   - abserr, relerr, eps, shag, maxdl and pnorm (settings of the real solver) are not used.
 *
 * Build (Linux): gcc -O2 -shared -fPIC -o Multi_space_static.dll multi_space_static.c -lm
 */

#include <math.h>

#ifdef _WIN32
#define NDS_EXPORT __declspec(dllexport)
#else
#define NDS_EXPORT __attribute__((visibility("default")))
#endif

#define NDS_PI 3.14159265358979323846
#define NDS_STEPS 4000

/* Radial integrals (over rho with weight rho) of the Boussinesq kernels along one ray. */
typedef struct
{
    double uz, ur, sz, trz, srr, stt;
} ray_sums;

/*
 * Integrates from rho1 to rho2 at depth z. starts_at_point tells that rho1 is the point itself
 * (rho1 = 0): then the lower limits take their values at rho -> 0, and the ln(R + z) lower term
 * is dropped, since it does not depend on the direction and cancels against cos(2 psi) over
 * the directions.
 */
static ray_sums ray_integrals(double rho1, double rho2, double z, double nu, int starts_at_point)
{
    ray_sums s;
    double R1 = sqrt(rho1 * rho1 + z * z);
    double R2 = sqrt(rho2 * rho2 + z * z);
    double a_lo, b_lo, c_lo, uz_lo, ur_lo, t_lo;
    double a_hi, b_hi, c_hi, uz_hi, ur_hi, t_hi;

    /* upper limit (R2 > 0 always, since rho2 > 0) */
    a_hi = log(R2 + z);
    b_hi = 3.0 * z / R2 - z * z * z / (R2 * R2 * R2);
    c_hi = -z / R2;
    uz_hi = 2.0 * (1.0 - nu) * R2 - z * z / R2;
    ur_hi = -z * rho2 / R2 - (1.0 - 2.0 * nu) * rho2;
    if (z > 0.0)
    {
        ur_hi += z * (2.0 - 2.0 * nu) * log(rho2 + R2);
    }
    t_hi = -(rho2 * rho2 * rho2) / (R2 * R2 * R2);

    if (starts_at_point)
    {
        b_lo = 2.0;
        c_lo = -1.0;
        uz_lo = (1.0 - 2.0 * nu) * z;
        ur_lo = z > 0.0 ? z * (2.0 - 2.0 * nu) * log(z) : 0.0;
        t_lo = 0.0;
        s.srr = b_hi - b_lo;
        s.stt = (1.0 - 2.0 * nu) * (c_hi - c_lo);
        /* ln(R + z) at the point is left out: it cancels over the directions */
        s.srr += (1.0 - 2.0 * nu) * a_hi;
        s.stt -= (1.0 - 2.0 * nu) * a_hi;
    }
    else
    {
        a_lo = log(R1 + z);
        b_lo = 3.0 * z / R1 - z * z * z / (R1 * R1 * R1);
        c_lo = -z / R1;
        uz_lo = 2.0 * (1.0 - nu) * R1 - z * z / R1;
        ur_lo = -z * rho1 / R1 - (1.0 - 2.0 * nu) * rho1;
        if (z > 0.0)
        {
            ur_lo += z * (2.0 - 2.0 * nu) * log(rho1 + R1);
        }
        t_lo = -(rho1 * rho1 * rho1) / (R1 * R1 * R1);
        s.srr = (1.0 - 2.0 * nu) * (a_hi - a_lo) + (b_hi - b_lo);
        s.stt = (1.0 - 2.0 * nu) * ((c_hi - c_lo) - (a_hi - a_lo));
    }
    s.uz = uz_hi - uz_lo;
    s.ur = ur_hi - ur_lo;
    s.sz = (R2 > 0.0 ? z * z * z / (R2 * R2 * R2) : 0.0) - (starts_at_point ? 1.0 : z * z * z / (R1 * R1 * R1));
    s.trz = t_hi - t_lo;
    return s;
}

/* Adds one direction psi with quadrature weight w (the ray leaves the point towards the load). */
static void add_direction(double psi, double w, double rho1, double rho2, double z, double nu, int starts_at_point,
    double *uz, double *ur, double *sz, double *trz, double *sr, double *st)
{
    ray_sums s;
    double c = cos(psi), sn = sin(psi);
    /* the horizontal unit vector from the load element to the point is -(cos psi, sin psi) */
    double ex = -c;
    if (rho2 <= rho1)
    {
        return;
    }
    s = ray_integrals(rho1, rho2, z, nu, starts_at_point);
    *uz += w * s.uz;
    *ur += w * s.ur * ex;
    *sz += w * s.sz;
    *trz += w * s.trz * ex;
    *sr += w * (s.srr * c * c + s.stt * sn * sn);
    *st += w * (s.srr * sn * sn + s.stt * c * c);
}

NDS_EXPORT void nds_solve_(float *r, float *z, float *E_1, float *E_2, float *E_3, float *E_4, float *E_5, float *E_6, float *E_7,
    float *Nu_1, float *Nu_2, float *Nu_3, float *Nu_4, float *Nu_5, float *Nu_6, float *Nu_7,
    float *H_1, float *H_2, float *H_3, float *H_4, float *H_5, float *H_6, float *H_7,
    float *adl, float *Pint, float *abserr, float *relerr, float *eps, float *shag, float *maxdl, float *pnorm,
    float *Res_Uz, float *Res_Ur, float *Res_Sz, float *Res_Trz, float *Res_Sr, float *Res_Stet,
    float *Er, float *Erz, float *Ez, float *Etet, int *nmedia)
{
    float *E[7] = { E_1, E_2, E_3, E_4, E_5, E_6, E_7 };
    float *Nu[7] = { Nu_1, Nu_2, Nu_3, Nu_4, Nu_5, Nu_6, Nu_7 };
    float *H[7] = { H_1, H_2, H_3, H_4, H_5, H_6, H_7 };
    double rr = fabs((double)*r), zz = *z > 0.0f ? (double)*z : 0.0;
    double a = *adl, p = *Pint;
    double e, nu, top = 0.0;
    double uz = 0.0, ur = 0.0, sz = 0.0, trz = 0.0, sr = 0.0, st = 0.0;
    int n = *nmedia, layer, i;

    (void)abserr; (void)relerr; (void)eps; (void)shag; (void)maxdl; (void)pnorm;

    if (n < 1) n = 1;
    if (n > 7) n = 7;
    /* from the surface layer (n-1) down: the first layer whose bottom is at or below z */
    layer = 0;
    for (i = n - 1; i > 0; i--)
    {
        top += *H[i];
        if (zz <= top)
        {
            layer = i;
            break;
        }
    }
    e = *E[layer];
    nu = *Nu[layer];

    if (a > 0.0)
    {
        if (rr < a)
        {
            /* inside the loaded circle: every direction, from the point to the edge */
            double dpsi = 2.0 * NDS_PI / NDS_STEPS;
            for (i = 0; i < NDS_STEPS; i++)
            {
                double psi = (i + 0.5) * dpsi;
                double sn = sin(psi);
                double rho2 = -rr * cos(psi) + sqrt(a * a - rr * rr * sn * sn);
                add_direction(psi, dpsi, 0.0, rho2, zz, nu, 1, &uz, &ur, &sz, &trz, &sr, &st);
            }
        }
        else
        {
            /* outside (or on the edge): directions psi = pi + beta, |beta| <= asin(a/r);
               beta = bmax * sin(t) removes the square-root ends */
            double bmax = asin(a / rr);
            double dt = NDS_PI / NDS_STEPS;
            for (i = 0; i < NDS_STEPS; i++)
            {
                double t = -NDS_PI / 2.0 + (i + 0.5) * dt;
                double beta = bmax * sin(t);
                double w = bmax * cos(t) * dt;
                double sb = sin(beta), cb = cos(beta);
                double root = a * a - rr * rr * sb * sb;
                double rho1, rho2;
                root = root > 0.0 ? sqrt(root) : 0.0;
                rho1 = rr * cb - root;
                rho2 = rr * cb + root;
                if (rho1 < 1e-12 * a)
                {
                    rho1 = 0.0;
                }
                add_direction(NDS_PI + beta, w, rho1, rho2, zz, nu, rho1 == 0.0, &uz, &ur, &sz, &trz, &sr, &st);
            }
        }
    }

    /* the surface carries no shear (on the load's edge the ray sums would give its jump) */
    if (zz == 0.0)
    {
        trz = 0.0;
    }
    /* per unit area kernels: stresses carry p / (2 pi), displacements (1 + nu) p / (2 pi E) */
    sz *= p / (2.0 * NDS_PI);
    trz *= p / (2.0 * NDS_PI);
    sr *= p / (2.0 * NDS_PI);
    st *= p / (2.0 * NDS_PI);
    if (e > 0.0)
    {
        uz *= (1.0 + nu) * p / (2.0 * NDS_PI * e);
        ur *= (1.0 + nu) * p / (2.0 * NDS_PI * e);
        *Er = (float)((sr - nu * (st + sz)) / e);
        *Etet = (float)((st - nu * (sr + sz)) / e);
        *Ez = (float)((sz - nu * (sr + st)) / e);
        *Erz = (float)(2.0 * (1.0 + nu) * trz / e);
    }
    else
    {
        uz = 0.0;
        ur = 0.0;
        *Er = 0.0f;
        *Etet = 0.0f;
        *Ez = 0.0f;
        *Erz = 0.0f;
    }
    *Res_Uz = (float)uz;
    *Res_Ur = (float)ur;
    *Res_Sz = (float)sz;
    *Res_Trz = (float)trz;
    *Res_Sr = (float)sr;
    *Res_Stet = (float)st;
}
